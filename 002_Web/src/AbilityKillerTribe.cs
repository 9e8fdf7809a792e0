/// <summary>
/// Ability with a rate value and a Tribe option, built from battle data.
/// </summary>
public class AbilityKillerTribe : BattleAbilityRateValueEnumOption<Tribe>
{
	public AbilityKillerTribe(BattleAbilityData data)
		: base(data)
	{
	}
}
