
/*
 * Replays the cached ally actions of a turn. Without cache data, or at turn zero, it yields
 * TurnStart instead. Otherwise it waits for assist and restores the cached random seed so that
 * replayed results follow the cached run. It then resets ally state and plays each cached action
 * in order with its recorded targets, waiting for each animation to end. Afterwards it yields
 * AllyAction or EnemyAction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

/// <summary>
/// バトルリプレイリプレイフェイズモデル
/// </summary>
public class ReplayPhase<T> : ActionPhase<T> where T : IBattleAvatarModel<T>
{
	BattleCacheData cacheData_;

	public ReplayPhase(BattleCacheData cacheData)
	{
		cacheData_ = cacheData;
	}

	public override IEnumerator Execute(TurnInfo<T> turnInfo)
	{
		if (cacheData_ == null)
		{
			yield return BattleInfo.Phase.TurnStart;
			yield break;
		}

		if (cacheData_.TurnNo == 0)
		{
			yield return BattleInfo.Phase.TurnStart;
			yield break;
		}

		yield return WaitForAssist(turnInfo);

		// Random値のシード値セット
		Battle.Instance.Random.SetSeed((uint)cacheData_.RandomSeed);

		// ターゲットリセット
		var ruler = turnInfo.Ruler;
		var allies = ruler.GetAllies(BattleInfo.Team.Ally);
		var enemies = ruler.GetEnemies(BattleInfo.Team.Ally);

		// Avatar状態をReset
		ReleaseAction(allies, true);

		foreach (var action in cacheData_.Actions)
		{
			// ActionCharaId is used directly as an index into the allies list.
			var allyAvatar = allies[action.ActionCharaId];
			if (!allyAvatar.HasHp)
			{
				continue;
			}

			var command = GetActionCommand(allyAvatar, action.CommandId, action.CommandType);
			if (command == null)
			{
				// When the command cannot be resolved, the action is skipped before any target is
				// set.
				continue;
			}

			ruler.SetReplayTarget(allies.FirstOrDefault(ally => ally.Data.AlignmentOrder == action.AllyTargetId), BattleInfo.Team.Ally);
			ruler.SetReplayTarget(enemies.FirstOrDefault(enemy => enemy.Data.AlignmentOrder == action.EnemyTargetId), BattleInfo.Team.Enemy);

			allyAvatar.Action(command);

			while (allyAvatar.IsAnimating)
			{
				yield return null;
			}
		}

		// どちらかのターゲットをリセットしておく
		ruler.ResetTarget(BattleInfo.Team.Ally);
		ruler.ResetTarget(BattleInfo.Team.Enemy);

		int actableCount = allies.Count(a => a.IsActable);
		// For example, if every ally has already acted, actableCount is 0 and the enemy turn
		// follows.
		BattleInfo.Phase nextPhase = (actableCount > 0) ? BattleInfo.Phase.AllyAction : BattleInfo.Phase.EnemyAction;
		yield return nextPhase;
	}

	BattleCommandData GetActionCommand(BattleAvatar<T> avatar, string commandId, CommandProperty.CommandType commandType)
	{
		// Basic commands come from any avatar data; the other kinds are read after casting the
		// data to BattleYaorozuData, and listed commands are matched by Id.
		if (commandType == CommandProperty.CommandType.Basic)
		{
			return avatar.Data.BasicCommand;
		}

		var ao = avatar.Data as BattleYaorozuData;
		if (commandType == CommandProperty.CommandType.Special)
		{
			return ao.SpecialCommand;
		}

		return ao.Commands.Find(c => c.Data.Id == commandId);
	}
}
