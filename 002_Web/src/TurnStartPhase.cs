
/*
 * Starts a turn by resetting ally action state and applying Apraxia, Poison and MentalPoison to
 * both sides. Enemies left Asphyxial are killed, and their drops are registered for the current
 * wave. The phase waits until their death animations and the drop animation have both finished,
 * then resets ally hate.
 */
using System;
using System.Collections;
using System.Linq;

using UnityEngine;

public class TurnStartPhase<T> : ActionPhase<T> where T : IBattleAvatarModel<T>
{
	public TurnStartPhase() : base()
	{
	}

	public override IEnumerator Execute(TurnInfo<T> turnInfo)
	{
		var ruler = turnInfo.Ruler;
		var allies = ruler.GetAllies(BattleInfo.Team.Ally);
		var enemies = ruler.GetEnemies(BattleInfo.Team.Ally);

		// Avatar状態をReset
		ReleaseAction(allies, true);

		foreach (var ally in allies)
		{
			DoAbnormalState(ally);
		}

		foreach (var enemy in enemies)
		{
			DoAbnormalState(enemy);
		}

		// asphyxialAvatarsを取得して、Asphyxialの状態になったら敵を倒します
		var asphyxialAvatars = enemies.Where(avatar => avatar.Condition == BattleCharacterProperty.Condition.Asphyxial).ToList();

		// The base WaitForDropAnimation calls onFinish at once, while an override may finish
		// later, so the flag is awaited only after the deaths.
		bool isFinishDrop = false;
		WaitForDropAnimation(turnInfo.Ruler.DropItemHolder.AddDropItemsBy(turnInfo.Ruler.CurrentWaveNo, asphyxialAvatars), () => isFinishDrop = true);

		if(asphyxialAvatars.HasAny())
		{
			foreach (var avatar in asphyxialAvatars)
			{
				avatar.ToDeadEnd();
			}

			yield return new WaitWhile(() => asphyxialAvatars.Any(a => !a.Model.IsDeadEndState()));
		}

		yield return new WaitUntil(() => isFinishDrop);

		ResetHate(allies);
	}

	void DoAbnormalState(BattleAvatar<T> avatar)
	{
		DoAbnormalState(avatar, CommandProperty.AbnormalType.Apraxia, CommandProperty.AbnormalType.Poison, CommandProperty.AbnormalType.MentalPoison);
	}

	/// <summary>
	/// Hook for displaying drops; an override must invoke onFinish, or the phase never ends.
	/// </summary>
	protected virtual void WaitForDropAnimation(System.Collections.Generic.List<EnemyDropItem<T>> drops, System.Action onFinish)
	{
		if (onFinish != null)
		{
			onFinish();
		}
	}
}
