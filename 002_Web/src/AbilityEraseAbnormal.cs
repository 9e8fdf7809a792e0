/// <summary>
/// Casts OptionValueInt to the abnormal type to clear, and decides each erase attempt with a coin
/// toss on EffectValue from the battle's shared random source.
/// </summary>
public class AbilityEraseAbnormal : BattleAbility
{
    public AbilityEraseAbnormal(BattleAbilityData data) : base(data)
    { }

    public CommandProperty.AbnormalType EraseType
    {
        get { return (CommandProperty.AbnormalType)(Data.OptionValueInt); }
    }

    public bool EraseSuccess()
    {
        return Battle.Instance.Random.CoinToss(Data.EffectValue);
    }

    public override string ToString()
    {
        return "Erase Abnormal : " + EraseType;
    }
}
