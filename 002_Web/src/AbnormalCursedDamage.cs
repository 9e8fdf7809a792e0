/*
 * Stacking curse damage state. Each instance starts with one order and a value, and merging
 * another instance records that instance's order and adds its value, but only when the order is
 * not already recorded. OnDamage spawns the curse hit effect under the parent at hit sort depth
 * and lets it destroy itself. It also plays the effect's SE when battle parameters list one.
 */
using System.Collections.Generic;
using UnityEngine;
using starling;

public class AbnormalCursedDamage : AbnormalStateTemplate<AbnormalCursedDamage>
{
	int value_;

	List<int> orders_;

	CachedGameObject hitEffectPrefab_ = new CachedGameObject("Effect/HitEffect/HitCurseFlameA");

	public AbnormalCursedDamage(AbnormalStateData data, int order, int value) : base(data)
	{
		orders_ = new List<int>();
		orders_.Add(order);
		value_ = value;
	}

	public override AbnormalState.OptionValueType OptionType
	{
		get { return AbnormalState.OptionValueType.Damage; }
	}

	public override int AddedOptionValue { get { return value_; } }

	public void OnDamage(Transform parent)
	{
		var effect = GameObject.Instantiate(hitEffectPrefab_.I, parent, false);
		effect.transform.SetLocalPosZ(BattleModelSort.GetLocalZ(effect.transform, BattleModelSort.Order.Hit));
		effect.GetOrAddComponent<BattleAutoDestroyEffect>().Execute();
		// SE再生
		BattleParameter param = Battle.GetParameter();
		if (param != null)
		{
			CommandEffectSeSetMasterData se = param.GetHitEffectSe(hitEffectPrefab_.I.name);
			if (se != null)
			{
				// The channel argument is 5 when the SE entry sets isCannnelOverlay_, otherwise 4.
				AudioManager.PlaySe(se.seName_, se.isCannnelOverlay_ ? 5 : 4);
			}
		}
	}

	protected override bool CanOverWrite(AbnormalCursedDamage state)
	{
		// 上書き不可になるケースは存在しないため、最初のデータとして入っていた場合(生成直後)は全上書き可能
		if (state.orders_.Count == 0)
		{
			return true;
		}
		int order = state.orders_[0];
		// ルートが同じなら1度かかったものを上書きしない
		bool overWrite = !orders_.Exists(p => p == order);
		return overWrite;
	}

	protected override bool OverWriteImpl(AbnormalCursedDamage state)
	{
		// Reads only the incoming state's first order, which its constructor always supplies.
		int order = state.orders_[0];
		orders_.Add(order);
		// The value accumulates across merges; for example, 10 followed by an incoming 5 gives 15.
		value_ += state.AddedOptionValue;
		return true;
	}
}
