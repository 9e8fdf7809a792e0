public class AbnormalSealSpecial : AbnormalStateTurn<AbnormalSealSpecial>
{
	public AbnormalSealSpecial(AbnormalStateData data, int turn) : base(data, turn)
	{
	}
}
