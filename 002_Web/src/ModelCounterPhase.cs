
/*
 * Counter phase for BattleAvatarModel that plays enemy drops through the UI effect manager,
 * passing the combo mana.
 */
using System;
using System.Collections.Generic;

public class ModelCounterPhase : CounterPhase<BattleAvatarModel>
{
	public ModelCounterPhase() : base()
	{
	}

	protected override void PlayDropAnimation(List<EnemyDropItem<BattleAvatarModel>> drops, ComboMana mana, Action onFinish)
	{
		BattleUIEffectManager.SpawnDropsOrSkip(drops, mana, onFinish);
	}
}
