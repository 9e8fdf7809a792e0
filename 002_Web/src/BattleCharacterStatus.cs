/// <summary>
/// Condition values for a combatant, a check that treats Death and Asphyxial alike, and a battle
/// status that copies a CharacterStatus plus SpecialMana while resetting Condition to Health.
/// </summary>
public static class BattleCharacterProperty
{
    public enum Condition
    {
        Health,
        Asphyxial,
        Death,
    }

    public static bool IsDeathOrAsphyxial(Condition condition)
    {
        return condition == Condition.Death || condition == Condition.Asphyxial;
    }
}

public class BattleCharacterStatus : CharacterStatus
{
	public BattleCharacterStatus(CharacterStatus original) : base(original)
	{
        Condition = BattleCharacterProperty.Condition.Health;
        SpecialMana = original.SpecialMana;
	}

	public BattleCharacterProperty.Condition Condition { get; set; }
}
