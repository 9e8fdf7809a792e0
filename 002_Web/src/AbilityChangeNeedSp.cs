public class AbilityChangeNeedSp : BattleAbility
{
    public AbilityChangeNeedSp(BattleAbilityData data) : base(data)
    { }
}
