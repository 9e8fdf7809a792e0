/*
 * Target AIs for the command test. Each subclass overrides IsTargetable to return true for any
 * avatar, so the base class's filter no longer excludes anyone. The holder maps effect types to
 * these AIs, one table for yaorozu commands and one for aragami commands, so commands can be aimed
 * at any member in the test.
 */
using System.Collections.Generic;

public class CommandTestTargetAIAragamiAttackCondition : BattleCommandTargetAIAragamiAttackCondition<BattleAvatarModel>
{
	public override bool IsTargetable(BattleAvatar<BattleAvatarModel> avatar) { return true; }
}

public class CommandTestTargetAIAragamiAttackHp : BattleCommandTargetAIAragamiAttackHp<BattleAvatarModel>
{
	public override bool IsTargetable(BattleAvatar<BattleAvatarModel> avatar) { return true; }
}

public class CommandTestTargetAIAttackCondition : BattleCommandTargetAIAttackCondition<BattleAvatarModel>
{
	public override bool IsTargetable(BattleAvatar<BattleAvatarModel> avatar) { return true; }
}

public class CommandTestTargetAIAttackHp : BattleCommandTargetAIAttackHp<BattleAvatarModel>
{
	public override bool IsTargetable(BattleAvatar<BattleAvatarModel> avatar) { return true; }
}

public class CommandTestTargetAIHealCondition : BattleCommandTargetAIHealCondition<BattleAvatarModel>
{
	public override bool IsTargetable(BattleAvatar<BattleAvatarModel> avatar) { return true; }
}

public class CommandTestTargetAIHealHp : BattleCommandTargetAIHealHp<BattleAvatarModel>
{
	public override bool IsTargetable(BattleAvatar<BattleAvatarModel> avatar) { return true; }
}

public class CommandTestTargetAIHealSp : BattleCommandTargetAIHealSp<BattleAvatarModel>
{
	public override bool IsTargetable(BattleAvatar<BattleAvatarModel> avatar) { return true; }
}

public class CommandTestTargetAIRevive : BattleCommandTargetAIRevive<BattleAvatarModel>
{
	public override bool IsTargetable(BattleAvatar<BattleAvatarModel> avatar) { return true; }
}

public class CommandTestTargetAIHolder : BattleTargetAIHolder<BattleAvatarModel>
{
	/// <summary>
	/// Builds the yaorozu table: attack-like types share one HP-based attack AI, and heal, SP heal,
	/// condition heal, attack condition and revive each get their own.
	/// </summary>
	protected override Dictionary<CommandProperty.EffectType, BattleCommandTargetAI<BattleAvatarModel>> CreateYaorozuEffectTypeTable()
	{
		var table = new Dictionary<CommandProperty.EffectType, BattleCommandTargetAI<BattleAvatarModel>>();
		// In the chained assignment every listed key refers to the same single instance.
		table[CommandProperty.EffectType.Attack] =
		table[CommandProperty.EffectType.AttackFixed] =
		table[CommandProperty.EffectType.ReplaceHp] =
		table[CommandProperty.EffectType.AttackRate] =
		table[CommandProperty.EffectType.ShieldBreak] =
		table[CommandProperty.EffectType.EffectOnly] = new CommandTestTargetAIAttackHp();
		// Heal and HealRely share one HP-based heal AI instance.
		table[CommandProperty.EffectType.Heal] =
		table[CommandProperty.EffectType.HealRely] = new CommandTestTargetAIHealHp();
		table[CommandProperty.EffectType.HealSp] = new CommandTestTargetAIHealSp();
		table[CommandProperty.EffectType.HealCondition] = new CommandTestTargetAIHealCondition();
		// Ally AttackCondition uses the ally-side condition class.
		table[CommandProperty.EffectType.AttackCondition] = new CommandTestTargetAIAttackCondition();
		table[CommandProperty.EffectType.Revive] = new CommandTestTargetAIRevive();
		return table;
	}

	/// <summary>
	/// Builds the aragami table. It has no entries for AttackRate, EffectOnly or any heal type, but
	/// it adds AttackSp, Summon and ChangeCommandTable.
	/// </summary>
	protected override Dictionary<CommandProperty.EffectType, BattleCommandTargetAI<BattleAvatarModel>> CreateAragamiEffectTypeTable()
	{
		var table = new Dictionary<CommandProperty.EffectType, BattleCommandTargetAI<BattleAvatarModel>>();
		// These five attack types share one aragami HP-based attack AI instance.
		table[CommandProperty.EffectType.Attack] =
		table[CommandProperty.EffectType.AttackFixed] =
		table[CommandProperty.EffectType.ReplaceHp] =
		table[CommandProperty.EffectType.ShieldBreak] =
		table[CommandProperty.EffectType.AttackSp] = new CommandTestTargetAIAragamiAttackHp();
		table[CommandProperty.EffectType.AttackCondition] = new CommandTestTargetAIAragamiAttackCondition();
		// Summon and ChangeCommandTable share the library's no-filter AI, not a test subclass.
		table[CommandProperty.EffectType.Summon] =
		table[CommandProperty.EffectType.ChangeCommandTable] = new BattleCommandTargetAINoFilter<BattleAvatarModel>();
		return table;
	}
}
