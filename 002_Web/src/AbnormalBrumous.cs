/// <summary>
/// Hallucination variant whose Calc yields 1.0 for null, else the hallucination formula.
/// </summary>
public class AbnormalBrumous : AbnormalHallucination
{
	public AbnormalBrumous(AbnormalStateData data, int turn) : base(data, turn)
	{
	}

	public static new float Calc(AbnormalBrumous state)
	{
		if (state == null)
		{
			return 1.0f;
		}
		return AbnormalHallucination.Calc(state);
	}
}
