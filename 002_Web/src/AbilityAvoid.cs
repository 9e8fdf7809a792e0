/// <summary>
/// Applies only to Attack, AttackRate and AttackFixed effect types, whatever option the data holds;
/// the controller subtracts its rate from command success.
/// </summary>
public class AbilityAvoid : BattleAbilityRateValueEnumOption<CommandProperty.EffectType>
{
    public AbilityAvoid(BattleAbilityData data) : base(data)
    { }

    public override bool IsValid(CommandProperty.EffectType type)
    {
        return type == CommandProperty.EffectType.Attack ||
               type == CommandProperty.EffectType.AttackRate ||
               type == CommandProperty.EffectType.AttackFixed;
    }
}
