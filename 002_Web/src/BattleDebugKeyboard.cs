/*
 * While a battle and its ruler are available, watches the keyboard: pressing A spawns combo mana
 * with the serialized special amount through the UI effect manager's static spawn call.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UniRx;
using UniRx.Triggers;

#pragma warning disable 162

public class BattleDebugKeyboard : MonoBehaviour
{
	IObservable<Battle> stream_;
	[SerializeField]
	public int specialManaNum_ = 20;

	bool Available
	{
		get { return Battle.Available && Battle.Instance.Ruler.Available; }
	}

	BattleUIEffectManager UIEffect
	{
		get { return Battle.Available ? Battle.Instance.UIEffectManager : null; }
	}

	void Awake()
	{
		// Publish().RefCount() lets all key streams share one per-frame Update subscription, which
		// stays alive while at least one subscriber exists.
		stream_ = this.UpdateAsObservable()
			.Where(_ => Available)
			.Select(_ => Battle.Instance)
			.Publish().RefCount();
	}

	private IObservable<Battle> OnKeyDown(KeyCode k) { return stream_.Where(_ => Input.GetKeyDown(k)); }

	void OnKeyDown(KeyCode k, Action action)
	{
		if (action == null)
		{
			return;
		}

		OnKeyDown(k).Subscribe(_ =>
		{
			action();
		});
	}

	public void OnEnable()
	{
		OnKeyDown(KeyCode.A, () => { SpawnComboMana(specialManaNum_); });
	}

	public void SpawnComboMana(int specialMana)
	{
		BattleUIEffectManager.SpawnDropsOrSkip(new List<EnemyDropItem<BattleAvatarModel>>(), new ComboMana(specialMana, 0), null);
	}

	public void SpawnMaxComboMana()
	{
		// Uses a fixed special mana count of 15.
		SpawnComboMana(15);
	}
}
