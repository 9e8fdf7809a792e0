/// <summary>
/// Turn-limited state adding nothing beyond passing data and turn count.
/// </summary>
public class AbnormalMentalPoison : AbnormalStateTurn<AbnormalMentalPoison>
{
	public AbnormalMentalPoison(AbnormalStateData data, int turn) : base(data, turn)
	{
	}
}
