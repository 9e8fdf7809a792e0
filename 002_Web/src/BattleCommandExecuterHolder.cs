/*
 * Dispatches battle effects through a table that maps each effect type to one command handler.
 * Exec picks the handler for a type and runs its Action. The constructor fills the table, so a
 * holder is ready as soon as it exists. Each handler instance is reused for every call of its
 * type, so a command class must not keep per-hit state.
 */
using UnityEngine;
using System.Collections.Generic;


public class BattleCommandExecuterHolder<T> where T : IBattleAvatarModel<T>
{
	public	BattleCommandExecuterHolder()
	{
		CreateCommandTable();
	}

	private	Dictionary<CommandProperty.EffectType, BattleCommand<T>>	commandTable_	= new Dictionary<CommandProperty.EffectType, BattleCommand<T>>();

	private	void	CreateCommandTable()
	{
		// Dictionary.Add throws on a repeated key, so each effect type may be listed only once
		// below.
		commandTable_   = new Dictionary<CommandProperty.EffectType, BattleCommand<T>>();

		commandTable_.Add(CommandProperty.EffectType.Attack,					new BattleAttackHPBasic<T>());
		commandTable_.Add(CommandProperty.EffectType.AttackFixed,				new BattleAttackHPFixed<T>());
        commandTable_.Add(CommandProperty.EffectType.AttackRate,                new BattleAttackHPRate<T>());
		commandTable_.Add(CommandProperty.EffectType.AttackSp,					new BattleAttackSP<T>());
		commandTable_.Add(CommandProperty.EffectType.Heal,						new BattleHealHPBasic<T>());
		commandTable_.Add(CommandProperty.EffectType.HealSp,					new BattleHealSP<T>());
		commandTable_.Add(CommandProperty.EffectType.HealRely,					new BattleHealHPRely<T>());
		commandTable_.Add(CommandProperty.EffectType.Revive,					new BattleRevive<T>());
		commandTable_.Add(CommandProperty.EffectType.Escape,					new BattleEscape<T>());
		commandTable_.Add(CommandProperty.EffectType.AttackCondition,			new BattleAttackCondition<T>());
		commandTable_.Add(CommandProperty.EffectType.HealCondition,				new BattleRepairCondition<T>());
		commandTable_.Add(CommandProperty.EffectType.EraseCondition,			new BattleEraseCondition<T>());
		commandTable_.Add(CommandProperty.EffectType.ShieldBreak,				new BattleShieldBreak<T>());
		commandTable_.Add(CommandProperty.EffectType.ReplaceHp,					new BattleReplaceHp<T>());
        commandTable_.Add(CommandProperty.EffectType.ChangeCommandTable,		new BattleSwitchCommand<T>());
        commandTable_.Add(CommandProperty.EffectType.EffectOnly,                new BattleCommandEffectOnly<T>());
        commandTable_.Add(CommandProperty.EffectType.Terminate,                 new BattleTerminate<T>());
	}

    // -------------------------------------------
    public BattleCommand<T>	GetBattleCommand(CommandProperty.EffectType	type)
	{
		// A type with no entry falls back to the handler registered for Attack instead of failing.
		// For example, any effect type outside these 17 entries runs through the
		// BattleAttackHPBasic instance.
		if (commandTable_.ContainsKey(type))
		{
			return	commandTable_[type];
		}
		else
		{
			return	commandTable_[CommandProperty.EffectType.Attack];
		}
	}

    // -------------------------------------------
    public BattleHitInfo<T> Exec(BattleAvatar<T> user, BattleAvatar<T>	target, BattleCommandData command, Vector3 hitPoint, BattleCommandOption option)
    {
        // The handler is chosen from the command's own effect type, so command.Data must be
        // present.
        return GetBattleCommand(command.Data.EffectType)
            .Action(user, target, command, hitPoint, option);
    }

    // -------------------------------------------
    public BattleHitInfo<T> Exec(BattleAvatar<T> user, BattleAvatar<T> target, Vector3 hitPoint, CommandProperty.EffectType type, int amount, string commandName)
    {
        // This overload serves effects without a command: the given type picks the handler and the
        // given amount is applied without recalculation.
        return GetBattleCommand(type)
            .Action(user, target, hitPoint, type, amount, commandName);
    }
}
