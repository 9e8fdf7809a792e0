/// <summary>
/// Holds an assist command exposed through a privately settable property.
/// </summary>
public class BattleAssistData
{
    public AssistCommandData Assist { get; private set; }

    public BattleAssistData()
    {
    }
}
