/// <summary>
/// Fluctuation state whose element is AbnormalState.ConvElement applied to the data's option value.
/// </summary>
public class AbnormalElementalFluctuation : AbnormalFluctuation
{
	public AbnormalElementalFluctuation(AbnormalStateData data, int turn) : base(data, turn)
	{

	}

	public override Element Element
	{
		get { return AbnormalState.ConvElement(Data.OptionValue); }
	}
}
