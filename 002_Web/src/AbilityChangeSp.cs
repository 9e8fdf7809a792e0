/// <summary>
/// Rate ability read through GetChangeRate for the ChangeSp type.
/// </summary>
public class AbilityChangeSp : BattleAbilityRateValue
{
    public AbilityChangeSp(BattleAbilityData data) : base(data)
    { }
}
