/*
 * Turns an assist action's target type into the integers its condition is tested on. These are
 * per-ally percentages or SP for each living ally, or a single value: the turn number, this turn's
 * combo count or the dead ally count. GetTargets picks the extractor and runs it on the current
 * turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AssistTarget
{
	public enum TargetType
	{
		AllyHpRate,
		AllySp,
		AllySpecialRate,
		Turn,
		Combo,
		AllyDeadManNum
	}

	/// <summary>
	/// True for the types whose extractor yields exactly one value.
	/// </summary>
	public static bool IsSingleTarget(this TargetType self)
	{
		switch (self)
		{
		case TargetType.Turn:
		case TargetType.Combo:
		case TargetType.AllyDeadManNum:
			return true;
		default:
			return false;
		}
	}

	private static IEnumerable<int> AllyHp<T>(TurnInfo<T> turn) where T : IBattleAvatarModel<T>
	{
		// Floored percentage, e.g. Hp 45 of MaxHp 60 gives 75; the Select is lazy, so values are
		// read when the caller enumerates.
		return turn.Ruler.Members.GetIAliveAllies(BattleInfo.Team.Ally).Select((BattleAvatar<T> a) => Mathf.FloorToInt(100f * a.Hp / (float)a.MaxHp));
	}

	private static IEnumerable<int> AllySp<T>(TurnInfo<T> turn) where T : IBattleAvatarModel<T>
	{
		return turn.Ruler.Members.GetIAliveAllies(BattleInfo.Team.Ally).Select((BattleAvatar<T> a) => a.Sp);
	}

	private static IEnumerable<int> SpecialGauge<T>(TurnInfo<T> turn) where T : IBattleAvatarModel<T>
	{
		return turn.Ruler.Members.GetIAliveAllies(BattleInfo.Team.Ally).Select((BattleAvatar<T> a) => Mathf.FloorToInt(100f * a.SpecialMana / (float)a.MaxSpecialMana));
	}

	private static IEnumerable<int> Turn<T>(TurnInfo<T> turn) where T : IBattleAvatarModel<T>
	{
		yield return turn.TurnNo;
	}

	private static IEnumerable<int> LastTurnCombo<T>(TurnInfo<T> turn) where T : IBattleAvatarModel<T>
	{
		yield return turn.ThisTurnComboCount;
	}

	private static IEnumerable<int> AllyDeadManCount<T>(TurnInfo<T> turn) where T : IBattleAvatarModel<T>
	{
		// Counts over all allies, living or not, while the other ally extractors see only living
		// ones.
		yield return turn.Ruler.Members.GetIAllies(BattleInfo.Team.Ally).Count((BattleAvatar<T> x) => x.IsDead);
	}

	private static Func<TurnInfo<T>, IEnumerable<int>> GetOperator<T>(this TargetType self) where T : IBattleAvatarModel<T>
	{
		switch (self)
		{
		case TargetType.AllyHpRate:
			return AllyHp<T>;
		case TargetType.AllySp:
			return AllySp<T>;
		case TargetType.AllySpecialRate:
			return SpecialGauge<T>;
		case TargetType.Combo:
			return LastTurnCombo<T>;
		case TargetType.Turn:
			return Turn<T>;
		case TargetType.AllyDeadManNum:
			return AllyDeadManCount<T>;
		default:
			return null;
		}
	}

	public static IEnumerable<int> GetTargets<T>(AssistActionMasterData master, TurnInfo<T> turnInfo) where T : IBattleAvatarModel<T>
	{
		Func<TurnInfo<T>, IEnumerable<int>> op = master.TargetType.GetOperator<T>();
		return op(turnInfo);
	}
}
