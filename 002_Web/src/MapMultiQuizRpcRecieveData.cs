/// <summary>
/// Per-room holder of received quiz answers keyed by int player id; the dictionary itself is never
/// replaced.
/// </summary>
public class MapMultiQuizRpcRecieveData {
    private MultiRpcDataDictionary<int, MapMultiQuizAnswerData> answers_ = new MultiRpcDataDictionary<int, MapMultiQuizAnswerData>();
    public MultiRpcDataDictionary<int, MapMultiQuizAnswerData> Answers
    {
        get
        {
            return answers_;
        }
    }
}
