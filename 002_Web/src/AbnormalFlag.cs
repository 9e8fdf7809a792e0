/// <summary>
/// Turn-limited state adding nothing beyond passing data and turn count.
/// </summary>
public class AbnormalFlag : AbnormalStateTurn<AbnormalFlag>
{
	public AbnormalFlag(AbnormalStateData data, int turn) : base(data, turn)
	{
	}
}
