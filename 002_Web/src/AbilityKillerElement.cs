/// <summary>
/// Element-matched rate that is added to the outgoing damage multiplier when the elements match.
/// </summary>
public class AbilityKillerElement : BattleAbilityRateValueElementOption
{
    public AbilityKillerElement(BattleAbilityData data) : base(data)
    { }
}
