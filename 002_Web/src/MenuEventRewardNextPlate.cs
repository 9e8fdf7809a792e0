/*
 * Holds at most one next-reward plate under a fixed parent. Create destroys any current plate,
 * then builds and initializes a zenny plate for Zenny rewards, a count plate when the item uses a
 * count, or an item plate otherwise. Destroy does nothing when no plate is held.
 */
using System;
using UnityEngine;

public class MenuEventRewardNextPlate
{
	private Transform parent_;
	private MenuEventRewardPlateBase plate_;

	public MenuEventRewardNextPlate(Transform parent)
	{
		parent_ = parent;
		plate_ = null;
	}

	// 生成
	public void Create(MenuEventRewardPlateInfo info)
	{
		// 一度破棄
		Destroy();

		if (info.ItemInfo.Type == ItemType.Zenny)
		{
			// 銭
			MenuEventRewardZennyNext zenny = new MenuEventRewardZennyNext(parent_, info);
			zenny.Initialize();
			plate_ = zenny;
		}
		else if (info.ItemInfo.IsUseCount)
		{
			// 個数
			MenuEventRewardCountNext count = new MenuEventRewardCountNext(parent_, info);
			count.Initialize();
			plate_ = count;
		}
		else
		{
			// アイテム
			MenuEventRewardItemNext item = new MenuEventRewardItemNext(parent_, info);
			item.Initialize();
			plate_ = item;
		}
	}

	// 破棄
	public void Destroy()
	{
		if (plate_ != null)
		{
			plate_.Destroy();
			plate_= null;
		}
	}
}
