/// <summary>
/// Plain ability holder; the controller's CreateAbility has no case that builds it.
/// </summary>
public class AbilityKillerCondition : BattleAbility
{
    public AbilityKillerCondition(BattleAbilityData data) : base(data)
    { }
}
