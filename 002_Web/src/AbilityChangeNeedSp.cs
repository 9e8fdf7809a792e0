/// <summary>
/// Rate ability read through GetChangeRate for the ChangeNeedSp type.
/// </summary>
public class AbilityChangeNeedSp : BattleAbilityRateValue
{
    public AbilityChangeNeedSp(BattleAbilityData data) : base(data)
    { }
}
