public class AbilityChangeSp : BattleAbility
{
    public AbilityChangeSp(BattleAbilityData data) : base(data)
    { }
}
