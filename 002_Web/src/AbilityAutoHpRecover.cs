/// <summary>
/// Rate ability with no extra members; its rate is EffectValue times 0.01.
/// </summary>
public class AbilityAutoHpRecover : BattleAbilityRateValue
{
    public AbilityAutoHpRecover(BattleAbilityData data) : base(data)
    { }
}
