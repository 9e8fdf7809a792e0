/// <summary>
/// Rate ability; GetChangeRate(ChangeHp) returns EffectValue times 0.01 from it.
/// </summary>
public class AbilityChangeHp : BattleAbilityRateValue
{
    public AbilityChangeHp(BattleAbilityData data) : base(data)
    { }
}
