/// <summary>
/// Plain ability holder; the controller's CreateAbility has no case that builds it.
/// </summary>
public class AbilityBoostCondition : BattleAbility
{
    public AbilityBoostCondition(BattleAbilityData data) : base(data)
    { }
}
