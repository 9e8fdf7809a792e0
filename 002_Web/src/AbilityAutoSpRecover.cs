public class AbilityAutoSpRecover : BattleAbility
{
    public AbilityAutoSpRecover(BattleAbilityData data) : base(data)
    { }
}
