	/// <summary>
	/// Abnormal state with no members beyond its template base.
	/// </summary>
	public class AbnormalNone : AbnormalStateTemplate<AbnormalNone>
	{
		public AbnormalNone(AbnormalStateData data) : base(data)
		{
		}
	}
