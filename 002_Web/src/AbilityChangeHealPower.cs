public class AbilityChangeHealPower : BattleAbility
{
    public AbilityChangeHealPower(BattleAbilityData data) : base(data)
    { }
}
