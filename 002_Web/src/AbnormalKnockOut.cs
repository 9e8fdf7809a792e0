/// <summary>
/// Knock-out state whose CanOverWrite rejects every incoming state of its type.
/// </summary>
public class AbnormalKnockOut : AbnormalStateTemplate<AbnormalKnockOut>
{
	public AbnormalKnockOut(AbnormalStateData data) : base(data)
	{
	}

	protected override bool CanOverWrite(AbnormalKnockOut state)
	{
		// 上書き不可
		return false;
	}
}
