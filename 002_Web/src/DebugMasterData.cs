/*
 * Debug helpers that pick random master data. Each is Conditional on the debug symbol, so the
 * compiler removes every call when the symbol is undefined. Results come back through ref
 * parameters because a Conditional method must return void.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Web;

[Serializable]
public static class DebugMasterData
{
	[Conditional(DebugPage.macroName_)]
	public static void SetRewardRandomOrDefault(string[] rewardIdList, Reward.How how, ref Reward rewards)
	{
		// Loads the reward table for every id, flattens them into one list and drops null entries.
		List<RewardTableMasterData> rewards2 = rewardIdList.SelectMany(s => RewardTableMasterData.Load(s)).Where(x => x != null).ToList();
		// Rolls against the weight_ of each entry. A negative result returns early.
		int dice = RandomUtility.DiceToss(rewards2.Select(m => m.weight_).ToArray());
		if (dice < 0) { return; }
	}

	[Conditional(DebugPage.macroName_)]
	public static void GetRandomMapItemId(ref MapItemMasterData ret)
	{
		// Picks a random entry from the loaded bundle.
		ret = MapItemMasterDataBundle.Load().values_.RandomOrDefault();
	}

	[Conditional(DebugPage.macroName_)]
	public static void GetRandomMaterial(ref MaterialMasterData ret)
	{
		ret = MaterialMasterDataBundle.Load().values_.RandomOrDefault();
	}
}
