/// <summary>
/// Holds its data with no behaviour beyond the BattleAbility base.
/// </summary>
public class AbilityAntiBrumous : BattleAbility
{
    public AbilityAntiBrumous(BattleAbilityData data) : base(data)
    { }
}
