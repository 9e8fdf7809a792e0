public class AbilityAutoHpRecover : BattleAbility
{
    public AbilityAutoHpRecover(BattleAbilityData data) : base(data)
    { }
}
