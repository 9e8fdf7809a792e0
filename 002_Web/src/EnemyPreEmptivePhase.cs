/*
 * Plays enemy pre-emptive counter actions at wave start, unless the cached data shows this wave
 * already ran them. It seeds the battle random generator from the cached data and queues
 * pre-emptive counters for living enemies. It then plays each queued command and waits for its
 * animation.
 */
using System;
using System.Collections;
using UnityEngine;


public class EnemyPreEmptivePhase<T> : ActionPhase<T> where T : IBattleAvatarModel<T>
{
	BattleCacheData cacheData_;

	public EnemyPreEmptivePhase(BattleCacheData cacheData) : base()
	{
		cacheData_ = cacheData;
	}

	public override IEnumerator Execute(TurnInfo<T> turnInfo)
	{
		// リプレイの途中復帰なら先制攻撃やらない
		if (cacheData_.N(c => c.LastPreEmptivePhaseExecutedWaveNo >= turnInfo.CurrentWaveNo))
		{
			yield break;
		}

		int seed = cacheData_.GetPreEmptiveRandomSeed(Battle.Instance.Random);
		Battle.Instance.Random.SetSeed((uint)seed);

		var enemies = turnInfo.Ruler.GetIAragamiAvatars().WhereOrEmpty(x => x.HasHp);
		foreach (var enemy in enemies)
		{
			enemy.SetupCounterQue(CommandProperty.CounterType.PreEmptive);
		}

		foreach(var enemy in enemies.WhereOrEmpty(x => x.CounterCommandTarget.HasFirstCounter()))
		{
			enemy.CounterCommandTarget.SetCurrent(CommandProperty.CounterType.PreEmptive);

			foreach(var target in enemy.CounterCommandTarget.Current)
			{
				// The break only leaves the current enemy's loop; the next enemy checks again.
				if (IsBreakActionForEnemy(turnInfo))
				{
					break;
				}

				enemy.ExecuteCounterAction(target.command_);
				yield return new WaitWhile(() => enemy.IsAnimating);

				// A command that changes the command table ends that enemy's remaining pre-emptive
				// commands.
				if (target.command_.Data.EffectType == CommandProperty.EffectType.ChangeCommandTable)
				{
					break;
				}
			}
		}
	}
}
