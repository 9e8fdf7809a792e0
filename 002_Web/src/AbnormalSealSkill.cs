	public class AbnormalSealSkill : AbnormalStateTurn<AbnormalSealSkill>
	{
		public AbnormalSealSkill(AbnormalStateData data, int turn) : base(data, turn)
		{
		}
	}
