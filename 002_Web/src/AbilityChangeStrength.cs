public class AbilityChangeStrength : BattleAbility
{
    public AbilityChangeStrength(BattleAbilityData data) : base(data)
    { }
}
