/// <summary>
/// Ability with a rate value and an effect-type option, built from battle data.
/// </summary>
public class AbilityRegistDamageType : BattleAbilityRateValueEnumOption<CommandProperty.EffectType>
{
	public AbilityRegistDamageType(BattleAbilityData data)
		: base(data)
	{
	}
}
