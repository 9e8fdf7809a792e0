/// <summary>
/// Ability with a rate value and an element option, built from battle data.
/// </summary>
public class AbilityRegistElement : BattleAbilityRateValueElementOption
{
	public AbilityRegistElement(BattleAbilityData data)
		: base(data)
	{
	}
}
