/*
 * Local helpers for the gathering call. GET_RESPONSE rolls a result tier from the gathering master
 * data and reports a consumed map item. FORCE_ERROR is a hook for error codes. Both are compiled
 * out unless FALSE is defined.
 */
using UnityEngine;
using System.Diagnostics;
using Web;

public static class DebugWebQuestActionGather {

	[Conditional("FALSE")]
	public static void GET_RESPONSE(MapItemData usedItem, MapActionGatheringMasterData gatheringData, ref ResponseQuestActionGather response) {
		// When ASSERT_WEB_CONNECT_ENABLE is true, the ref response keeps the caller's value.
		if (DebugWeb.ASSERT_WEB_CONNECT_ENABLE) {
			return;
		}

		response = new ResponseQuestActionGather();
		// Weights are bad, middle and good, where middle is selectNum minus both other counts. For
		// example, selectNum 10, goodNum 2 and badNum 3 give 3, 5 and 2.
		var percents = new int[] {
			gatheringData.badNum_,
			gatheringData.selectNum_ - gatheringData.goodNum_ - gatheringData.badNum_,
			gatheringData.goodNum_,
		};
		// The index comes from RandomUtility.DiceToss over these three weights.
		var index = RandomUtility.DiceToss(percents);
        var ptotayo = usedItem != null ? usedItem.MasterData.EffectValue + index : index;
		var rewardKeys = new string[] { gatheringData.rewards_[ptotayo] };

		// rewards is an empty Reward.
		response.rewards = new Reward();
		// item_used is reported only for a used item whose EffectValue is above zero, always as
		// one MapItem.
		if (usedItem != null && usedItem.MasterData.EffectValue > 0) {
			response.item_used = new Item() {
				item_id = usedItem.Id,
				item_num = 1,
				item_type = ItemType.MapItem.ToString()
			};
		}
	}

	/// <summary>
	/// リクエスト時にエラーを起こすメッセージを隠しで入れておく. FORCE_ERRORで検索
	/// 使い方：中身を操作すると、FunctionManager側で返すredirect_commandが、入れたやつになってエラーになる.
	/// コメントアウト不要！
	/// </summary>
	/// <param name="request">Request.</param>
	[Conditional("FALSE")]
	public static void FORCE_ERROR(ref RequestQuestActionGather request) {
		if (DebugWeb.ASSERT_NOT_TL_DEBUG()) {
			return;
		}

		// 返して欲しいコードを以下に入力
		var fakeCode = 0;
		switch ((Rescode.Code)fakeCode) {

			// Every gathering case just breaks.
			case Rescode.Code.GatheringActionIlligalKeyCode:
				break;
			case Rescode.Code.GatheringActionInvalidMapItemID:
				break;
			case Rescode.Code.GatheringActionInvalidQuestID:
				break;
			case Rescode.Code.GatheringActionNotEnoughMapItem:
				break;
			case Rescode.Code.GatheringActionInvalidParameter:
				break;
			case Rescode.Code.GatheringActionQuestNotInPlay:
				break;
		}
	}

}
