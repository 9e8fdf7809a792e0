/// <summary>
/// Turn-limited state with no members of its own; AbnormalElementalFluctuation derives from it.
/// </summary>
public class AbnormalFluctuation : AbnormalStateTurn<AbnormalFluctuation>
{
	public AbnormalFluctuation(AbnormalStateData data, int turn) : base(data, turn)
	{
	}
}
