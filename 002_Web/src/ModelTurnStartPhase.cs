
/*
 * Turn-start phase for BattleAvatarModel that spawns drop animations with no mana and reports
 * completion through onFinish.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class ModelTurnStartPhase : TurnStartPhase<BattleAvatarModel>
{
	public ModelTurnStartPhase() : base()
	{
	}

	protected override void WaitForDropAnimation(List<EnemyDropItem<BattleAvatarModel>> drops, Action onFinish)
	{
		BattleUIEffectManager.SpawnDropsOrSkip(drops, null, onFinish);
	}
}
