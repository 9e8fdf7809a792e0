namespace Web {
    /// <summary>
    /// サクセスレスポンス.
    /// </summary>
    [System.Serializable]
    public class ResponseQuestSuccess : Reward {
    }
}
