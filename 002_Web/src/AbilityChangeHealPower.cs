/// <summary>
/// Rate ability whose fraction GetChangeRate returns for ChangeHealPower lookups.
/// </summary>
public class AbilityChangeHealPower : BattleAbilityRateValue
{
    public AbilityChangeHealPower(BattleAbilityData data) : base(data)
    { }
}
