/// <summary>
/// Adds no behaviour; the controller builds it for AntiCursedFlame data.
/// </summary>
public class AbilityAntiCurseFlame : BattleAbility
{
    public AbilityAntiCurseFlame(BattleAbilityData data) : base(data)
    { }
}
