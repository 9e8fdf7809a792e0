/// <summary>
/// Rate ability; EffectValue 15 yields a ChangeStrength rate of 0.15.
/// </summary>
public class AbilityChangeStrength : BattleAbilityRateValue
{
    public AbilityChangeStrength(BattleAbilityData data) : base(data)
    { }
}
