public class AbilityChangeConditionOdds : BattleAbility
{
    public AbilityChangeConditionOdds(BattleAbilityData data) : base(data)
    { }
}
