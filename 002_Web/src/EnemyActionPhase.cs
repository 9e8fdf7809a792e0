/*
 * Runs the enemy turn, which is skipped once the game is won or lost. It resets ally action state
 * and applies Apraxia and Paralysis to each enemy avatar. It then collects every turn command of
 * living, actable enemies into one list, sorted by action order and then alignment order. Commands
 * play in that order. The wait between each pair is chosen from the commands' wait flags, from
 * whether the same avatar acts again, or else is a fixed interval.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class EnemyActionPhase<T> : ActionPhase<T> where T : IBattleAvatarModel<T>
{
	public EnemyActionPhase() : base()
	{
	}

	/// <summary>
	/// Polls once per frame until no avatar in the list is animating.
	/// </summary>
	IEnumerator WaitToEffectEnd(List<BattleAragamiAvatar<T>> avatars)
	{
		while (avatars.Count(a => a.IsAnimating) != 0)
		{
			yield return null;
		}
	}

	public override IEnumerator Execute(TurnInfo<T> turnInfo)
	{
		if (turnInfo.CurrentState == BattleInfo.GameState.Lose ||
			turnInfo.CurrentState == BattleInfo.GameState.Win)
		{
			yield break;
		}

		BattleHud.ShowBannerOrSkip(BattleBanner.Type.TurnEnemy);
		AudioManager.PlaySe(Se.SPhase, 1);

		var ruler = turnInfo.Ruler;

		// Avatar状態をReset
		ReleaseAction(ruler.Members.GetIEnemies(BattleInfo.Team.Ally), true);

		var avatars = ruler.GetAragamiAvatars();
		foreach (var avatar in avatars)
		{
			DoAbnormalState(avatar, CommandProperty.AbnormalType.Apraxia, CommandProperty.AbnormalType.Paralysis);
		}

		var enemies = avatars.Where(c => c.HasHp && c.Data.IsActable).ToList();

		var allCommand = new List<Pair<BattleAragamiAvatar<T>, BattleCommandData<AragamiCommandData>>>();
		foreach (var enemy in enemies)
		{
			var commandTable = enemy.ActionCommand;
			foreach (var c in commandTable.TurnCommand.SelfOrEmpty())
			{
				allCommand.Add(new Pair<BattleAragamiAvatar<T>, BattleCommandData<AragamiCommandData>>(enemy, c));
			}

			// Called on each enemy's table after this turn's commands have been read from it.
			commandTable.AddTurn();
		}

		allCommand.Sort2(a => a.Second.Data.ActionOrder, a => a.First.Data.AlignmentOrder);

		foreach (var idx in Enumerable.Range(0, allCommand.Count))
		{
			// Checked before each command; once it reports true, the remaining commands are
			// skipped.
			if (IsBreakActionForEnemy(turnInfo))
			{
				break;
			}

			var avatar = allCommand[idx].First;
			var command = allCommand[idx].Second;

			avatar.Action(command);

			// No wait follows the last command.
			if (idx == allCommand.Count - 1)
			{
				break;
			}

			var nextAvatar = allCommand[idx + 1].First;
			var nextCommand = allCommand[idx + 1].Second;

			if (command.Data.WaitToNextAction || nextCommand.Data.WaitToPreAction)
			{
				// アクション後にエフェクト終了まで待機する場合か、
				// 次のアクションの前にエフェクト終了まで待機すべきオーラ玉の場合
				yield return WaitToEffectEnd(enemies);
			}
			else if (nextAvatar == avatar)
			{
				// 同じAvatarで連続してるならアニメーション待機
				yield return new WaitWhile(() => avatar.IsAnimating);
			}
			else
			{
				// 待機用の共通ウェイト
				yield return new WaitForSeconds(BattleParameter.Param.ActionIntervalTime);
			}
		}
	}
}
