/*
 * Enemy avatar that takes its commands from one of several command tables, holds counter actions
 * and repairs its own condition when that is read. Damage is recorded into the current table's
 * counter requirements. SetupCounterQue later queues the counters whose conditions hold, and
 * ExecuteCounterAction hands the model each queued command's surviving targets.
 * ClearCounterRequirements resets every table and the queue. A stored counter target overrides
 * normal targeting for matching single-target commands, and the cursed flame abnormal runs on each
 * damage and at death.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class BattleAragamiAvatar<T> : BattleAvatar<T> where T : IBattleAvatarModel<T>
{
	private bool isTargetable_ = true;

	public BattleAragamiData Data => base.Data as BattleAragamiData;

	private AragamiCommandTable<T>[] ActionTable { get; set; }

	public CounterCommandList<T> CounterCommandTarget { get; set; }

	/// <summary>
	/// Table chosen by Data.TableNo, which ChangeActionTable only sets to a valid index.
	/// </summary>
	public AragamiCommandTable<T> ActionCommand => ListEx.GetElementAtOrEdge<AragamiCommandTable<T>>(ActionTable, Data.TableNo);

	public override BattleCharacterProperty.Condition Condition
	{
		get
		{
			// Reading Condition also repairs Status: with HP left, Death or Asphyxial becomes
			// Health; with HP at 0 or below and no escape, Health becomes Asphyxial.
			if (HasHp)
			{
				if (Status.Condition == BattleCharacterProperty.Condition.Death || Status.Condition == BattleCharacterProperty.Condition.Asphyxial)
				{
					Status.Condition = BattleCharacterProperty.Condition.Health;
				}
			}
			if (Hp <= 0 && !Data.IsEscape && Status.Condition == BattleCharacterProperty.Condition.Health)
			{
				Status.Condition = BattleCharacterProperty.Condition.Asphyxial;
			}
			return Status.Condition;
		}
	}

	public IEnumerable<AragamiCommandTable<T>> IActionTable => ActionTable;

	private BattleAvatar<T> CounterTarget { get; set; }

	public BattleAragamiAvatar(BattleRuler<T> ruler, BattleAragamiData data, T model)
		: base(ruler, data, model)
	{
		AragamiData aragamiData = data.AragamiData;
		// One command table per master entry, each bound to this avatar.
		ActionTable = (from master in aragamiData.CommandTableList
			select new AragamiCommandTable<T>(master, this)).ToArray();
		CounterCommandTarget = new CounterCommandList<T>();
	}

	public void SetCounterTarget(BattleAvatar<T> target)
	{
		CounterTarget = target;
	}

	public override List<BattleAvatar<T>> GetTargetFrom(CommandData command, List<BattleAvatar<T>> historyTargetList)
	{
		// A stored counter target wins for single-target commands whose team side, same or
		// opposing, matches it; otherwise the target AI chooses.
		if (CounterTarget != null && command.TargetType.IsSingleTarget() && command.TargetType.IsMatchTeam(CounterTarget.Team == base.Team))
		{
			return new List<BattleAvatar<T>> { CounterTarget };
		}
		return base.ruler_.TargetAI.GetTargetFromForAragami(this, command, base.ruler_.GetAllies(base.Team), base.ruler_.GetIEnemies(base.Team), historyTargetList).ToList();
	}

	public override bool IsCommandActable(CommandData command)
	{
		// Every command is treated as actable for this avatar.
		return true;
	}

	public override void Setup(bool isFirst = true)
	{
		base.Setup(isFirst);
		// An avatar already dead at its first setup has its abnormals cleared, and the result of
		// Clear is kept in RebornAbnormals.
		if (isFirst && IsDead)
		{
			OnFirstDead();
		}
	}

	private void OnFirstDead()
	{
		Data.RebornAbnormals = Data.AbnormalControl.Clear();
	}

	protected override void OnDead(BattleHitInfo<T> hitInfo)
	{
		// The cursed flame runs as a death-moment effect before the base death handling, and the
		// condition is then set to Asphyxial.
		AbnormalState state = Data.AbnormalControl.GetState(CommandProperty.AbnormalType.CursedFlame);
		AbnormalStateExecutor.Execute(hitInfo, state as AbnormalCursedFlame, isDeathMoment: true);
		base.OnDead(hitInfo);
		Condition = BattleCharacterProperty.Condition.Asphyxial;
	}

	protected override void OnDamaged(BattleHitInfo<T> damageInfo)
	{
		base.OnDamaged(damageInfo);
		// Damage is fed to both requirements of every counter action, in the current table only.
		foreach (CounterActionData<T> item in ActionCommand.CounterAction)
		{
			item.Requirement.Register(damageInfo);
			item.AndRequirement.Register(damageInfo);
		}
		AbnormalState state = Data.AbnormalControl.GetState(CommandProperty.AbnormalType.CursedFlame);
		AbnormalStateExecutor.Execute(damageInfo, state as AbnormalCursedFlame, isDeathMoment: false);
	}

	public override bool IsTargetable
	{
		get
		{
			// Needs HP, the master flag and the local flag, so setting true cannot override the
			// other two.
			return HasHp && Data.AragamiData.IsTargetable && isTargetable_;
		}
		set
		{
			isTargetable_ = value;
		}
	}

	private HashSet<BattleAvatar<T>> GetCounterTarget(BattleCommandData command)
	{
		// Returns null when nothing is queued, the command has no entry or the entry has no target
		// list; otherwise it returns the targets that are neither asphyxial nor dead.
		if (CounterCommandTarget.Current == null)
		{
			return null;
		}
		CounterCommandList<T>.CommandTarget commandTarget = CounterCommandTarget.Current.Find((CounterCommandList<T>.CommandTarget data) => data.command_ == command);
		if (commandTarget == null)
		{
			return null;
		}
		if (commandTarget.targets_ == null)
		{
			return null;
		}
		IEnumerable<BattleAvatar<T>> enumerable = commandTarget.targets_.Where((BattleAvatar<T> data) => data.Condition != BattleCharacterProperty.Condition.Asphyxial && data.Condition != BattleCharacterProperty.Condition.Death);
		return new HashSet<BattleAvatar<T>>(enumerable);
	}

	public void ExecuteCounterAction(BattleCommandData command)
	{
		// Skipped when dead, escaping or given no command; the target set passed on may be null.
		if (!IsDead && !Data.IsEscape && command != null)
		{
			HashSet<BattleAvatar<T>> counterTarget = GetCounterTarget(command);
			base.Model.CounterAction(command, counterTarget);
		}
	}

	public void SetupCounterQue(CommandProperty.CounterType type)
	{
		Func<CommandProperty.CounterCondition, bool> func = null;
		switch (type)
		{
		case CommandProperty.CounterType.Asphyxial:
			func = IsAsphyxialCounter;
			break;
		case CommandProperty.CounterType.Act:
			func = IsActCounter;
			break;
		case CommandProperty.CounterType.State:
			func = IsStateCounter;
			break;
		case CommandProperty.CounterType.PreEmptive:
			func = IsFirstCounter;
			break;
		}
		// Types outside the four handled ones queue nothing.
		if (func == null)
		{
			return;
		}
		foreach (CounterActionData<T> item in ActionCommand.CounterAction)
		{
			if (func(item.Requirement.Condition))
			{
				if (!item.Requirement.IsExecute())
				{
					continue;
				}
				// An AndRequirement of None counts as met; otherwise both requirements must be
				// executable before the action is queued.
				if (item.AndRequirement.Condition != CommandProperty.CounterCondition.None && !item.AndRequirement.IsExecute())
				{
					continue;
				}
				CounterCommandTarget.Add(type, item);
			}
		}
	}

	public void ClearCounterRequirements()
	{
		// Resets the requirements on all tables, not just the current one, then empties the queue.
		foreach (AragamiCommandTable<T> item in IActionTable)
		{
			foreach (CounterActionData<T> item2 in item.CounterAction)
			{
				item2.Requirement.Reset();
				item2.AndRequirement.Reset();
			}
		}
		CounterCommandTarget.Clear();
	}

	public bool ChangeActionTable(int tableNo, int turnNo = 0)
	{
		// With 3 tables, indexes 0 to 2 are accepted; 3 returns false and leaves the data
		// unchanged.
		if (tableNo < 0 || tableNo >= ActionTable.Count())
		{
			return false;
		}
		Data.TableNo = tableNo;
		Data.TurnNo = turnNo;
		return true;
	}

	/// <summary>
	/// Asphyxial counters match only the Asphyxial condition, Act counters only Damaged, and
	/// PreEmptive only PreEmptive.
	/// </summary>
	private static bool IsAsphyxialCounter(CommandProperty.CounterCondition condition)
	{
		bool result = false;
		if (condition != CommandProperty.CounterCondition.Asphyxial)
		{
			return result;
		}
		result = true;
		return result;
	}

	private static bool IsActCounter(CommandProperty.CounterCondition condition)
	{
		bool result = false;
		if (condition != CommandProperty.CounterCondition.Damaged)
		{
			return result;
		}
		result = true;
		return result;
	}

	private static bool IsStateCounter(CommandProperty.CounterCondition condition)
	{
		bool result = false;
		// State counters cover HP thresholds, abnormal states, absence checks and random chance.
		switch (condition)
		{
		case CommandProperty.CounterCondition.LessHp:
		case CommandProperty.CounterCondition.GreaterHp:
		case CommandProperty.CounterCondition.AbnormalStateSelf:
		case CommandProperty.CounterCondition.AbnormalStateAlly:
		case CommandProperty.CounterCondition.NotExistNo:
		case CommandProperty.CounterCondition.NotExistTag:
		case CommandProperty.CounterCondition.NotExistTagAll:
		case CommandProperty.CounterCondition.Random:
			result = true;
			break;
		}
		return result;
	}

	private static bool IsFirstCounter(CommandProperty.CounterCondition condition)
	{
		if (condition != CommandProperty.CounterCondition.PreEmptive)
		{
			return false;
		}
		return true;
	}
}
