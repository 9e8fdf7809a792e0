/// <summary>
/// Plain battle ability with no extra value, built from its ability data.
/// </summary>
public class AbilityLimitElement : BattleAbility
{
	public AbilityLimitElement(BattleAbilityData data)
		: base(data)
	{
	}
}
