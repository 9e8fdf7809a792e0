/// <summary>
/// Rate ability built for ChangeAbnormalOdds data; read by CalcPutCommandSuccessRate.
/// </summary>
public class AbilityChangeConditionOdds : BattleAbilityRateValue
{
    public AbilityChangeConditionOdds(BattleAbilityData data) : base(data)
    { }
}
