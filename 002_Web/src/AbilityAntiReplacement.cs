/// <summary>
/// Plain ability holder; the controller builds it for AntiReplacement data.
/// </summary>
public class AbilityAntiReplacement : BattleAbility
{
    public AbilityAntiReplacement(BattleAbilityData data) : base(data)
    { }
}
