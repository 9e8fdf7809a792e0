/*
 * Shared helpers for the ally, enemy, chase and counter phases, called from their Execute
 * coroutines. One sets IsActable across a group of avatars, and one resets each avatar's Hate to a
 * default. One decides when an action loop must stop, one runs chosen abnormal states on an
 * avatar, and one picks a single assist command and plays it. None of these helpers keep state of
 * their own, so subclasses may call them in any order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

/// <summary>
/// 味方 敵のActionフェイズの共通部分
/// </summary>
public abstract class ActionPhase<T> : IBattlePhase<T> where T : IBattleAvatarModel<T>
{
	/// <summary>
	/// ActionのIsActableのセット
	/// </summary>
	protected static void ReleaseAction(IEnumerable<BattleAvatar<T>> avatars, bool isActable)
	{
        // Every avatar gets the same value; an empty sequence changes nothing.
        foreach( var avatar in avatars ){
            avatar.IsActable = isActable;
        }
	}

	/// <summary>
	/// 狂化度のリセット
	/// </summary>
	protected static void ResetHate(List<BattleAvatar<T>> avatars)
	{
		// 初期化
		foreach (var avatar in avatars)
		{
			avatar.Data.Hate = BattleParameter.Param.CharaDefaultHate;
		}
	}

	/// <summary>
	/// Actionから抜けるかのチェック(敵)
	/// </summary>
	/// <returns>The breack action for enemy.</returns>
	/// <param name="turnInfo">Turn info.</param>
	protected bool IsBreakActionForEnemy(TurnInfo<T> turnInfo)
	{
		return IsBreakActionFor(BattleInfo.Team.Enemy, turnInfo);
	}
	
	/// <summary>
	/// Actionから抜けるかのチェック
	/// </summary>
	/// <returns>The breack action for enemy.</returns>
	/// <param name="turnInfo">Turn info.</param>
	protected bool IsBreakActionFor(BattleInfo.Team team, TurnInfo<T> turnInfo)
	{
		// Either condition alone stops the loop: the team has no living opponents (null or empty
		// list), or the ruler asks to terminate.
		return turnInfo.Ruler.Members.GetIAliveEnemies(team).IsNullOrEmpty() || turnInfo.Ruler.Need2Terminate();
	}

    /// <summary>
    /// Only the requested types run, in the order passed; any type other than Apraxia, Paralysis,
    /// Poison and MentalPoison falls to the default case and is ignored.
    /// </summary>
    protected virtual void DoAbnormalState(BattleAvatar<T> avatar, params CommandProperty.AbnormalType[] types)
    {
        // Asphyxial or dead avatars get no abnormal processing at all, whatever types were
        // requested.
        if (avatar.Condition == BattleCharacterProperty.Condition.Asphyxial
            || avatar.Condition == BattleCharacterProperty.Condition.Death)
        {
            return;
        }
        foreach (var type in types)
        {
            switch (type)
            {
                case CommandProperty.AbnormalType.Apraxia:
                    AbnormalStateExecutor.Execute(avatar, avatar.Data.AbnormalControl.GetState<AbnormalApraxia>(type));
                    break;
                case CommandProperty.AbnormalType.Paralysis:
                    AbnormalStateExecutor.Execute(avatar, avatar.Data.AbnormalControl.GetState<AbnormalParalysis>(type));
                    break;
                case CommandProperty.AbnormalType.Poison:
                    AbnormalStateExecutor.Execute(avatar, avatar.Data.AbnormalControl.GetState<AbnormalPoison>(type));
                    break;
                case CommandProperty.AbnormalType.MentalPoison:
                    AbnormalStateExecutor.Execute(avatar, avatar.Data.AbnormalControl.GetState<AbnormalMentalPoison>(type));
                    break;
                default:
                    break;
            }
        }
    }

	/// <summary>
	/// アシストコマンドの発動
	/// </summary>
	protected IEnumerator WaitForAssist(TurnInfo<T> turnInfo)
	{
		BattleCommandData<AssistCommandData> assist = null;
		BattleAssistAvatar<T> assistAvatar = null;

		// A later satisfied command replaces the kept one unless its RatePercent is strictly
		// higher, so the lowest rate wins and the later avatar wins a tie. Example: rates 30, 10,
		// 10 keep the third avatar, because 10 > 30 and 10 > 10 are both false.
		foreach (var avatar in turnInfo.Ruler.Members.AssistAvatar)
		{
            // Each avatar is checked with the battle's shared Random instance.
            var command = avatar.GetSatisfiedCommand(turnInfo, Battle.Instance.Random);
			if (null == command) continue;

			if (null != assist && command.Data.AssistData.RatePercent > assist.Data.AssistData.RatePercent)
				continue;

			assist = command;
			assistAvatar = avatar;
		}
		// If no assist avatar had a satisfied command, the coroutine ends without yielding.
		if (null != assistAvatar)
		{
			yield return assistAvatar.WaitForAssist(assist);
		}
	}
}
