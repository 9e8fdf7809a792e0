	/// <summary>
	/// Paralysis state taking a turn count and inheriting everything from AbnormalApraxia.
	/// </summary>
	public class AbnormalParalysis : AbnormalApraxia
	{
		public AbnormalParalysis(AbnormalStateData data, int turn) : base(data, turn)
		{
		}
	}
