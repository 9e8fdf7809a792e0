/// <summary>
/// Ability holding only a rate value, built straight from its battle ability data.
/// </summary>
public class AbilityKillerWeak : BattleAbilityRateValue
{
	public AbilityKillerWeak(BattleAbilityData data)
		: base(data)
	{
	}
}
