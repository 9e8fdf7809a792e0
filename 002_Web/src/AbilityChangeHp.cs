public class AbilityChangeHp : BattleAbility
{
    public AbilityChangeHp(BattleAbilityData data) : base(data)
    { }
}
