/// <summary>
/// Non-generic base that holds the first turn number, 1.
/// </summary>
public abstract class TurnInfo
{
	public const int firstTurnNo_ = 1;

	protected TurnInfo()
	{
	}
}
