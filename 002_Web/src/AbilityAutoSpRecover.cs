/// <summary>
/// Same rate form as HP recovery; built for AutoSpRecover data.
/// </summary>
public class AbilityAutoSpRecover : BattleAbilityRateValue
{
    public AbilityAutoSpRecover(BattleAbilityData data) : base(data)
    { }
}
