/*
 * Builds a local response for buying a communication present item and offers a FORCE_ERROR hook.
 * The reward comes from the event present table row linked to the request's communication master
 * entry. The item count and spirit ball cost come from the current map data. Unlike several
 * sibling helpers, this one has no web-connect check.
 */
using UnityEngine;
using System.Diagnostics;
using System.Linq;
using Web;

public static class DebugWebQuestActionBuyCommunicationPresentItem {
	/// <summary>
	/// プレゼント品購入の報酬をローカルで作成するメソッド
	/// </summary>
	[Conditional("FALSE")]
	public static void MAKE_BUY_PRESENT_ITEM_REWARD_LOCAL(
		RequestQuestActionBuyCommunicationPresentItem request,
		ref ResponseQuestActionBuyCommunicationPresentItem response) {

		// 基礎データのロード
		var bundle = ResourceLoader.Load<EventPresentTableMasterDataBundle>(0, ResourceLoader.DataFolder.EventPresentTable);
		// The communication entry supplies eventPresentTableId_, which selects the table row
		// below.
		var communicationData = MapActionCommunicationMasterDataBundle.Load(request.action_communication_master_id);
	
		response = new ResponseQuestActionBuyCommunicationPresentItem();

		response.rewards = new Reward();
		
		// Looks for the row whose id_ equals eventPresentTableId_. If no row matches, rewards
		// stays an empty Reward.
		var data = bundle.values_.FirstOrDefault(e => e.id_ == communicationData.eventPresentTableId_);
		if (data != null) {
			response.rewards.present_items.Add(new Reward.PresentItem() {
				item_id = data.successItemId_,
				item_num = MapBody.Instance.MapData.SalePresentItemNum,
			});
		}
		// The cost is set whether or not a table row matched.
		response.spirit_ball_cost = MapBody.Instance.MapData.NeedSalePresentItemSpiritBallNum;


	}
	/// <summary>
	/// リクエスト時にエラーを起こすメッセージを隠しで入れておく. FORCE_ERRORで検索
	/// 使い方：中身を操作すると、FunctionManager側で返すredirect_commandが、入れたやつになってエラーになる.
	/// コメントアウト不要！
	/// </summary>
	/// <param name="request">Request.</param>
	[Conditional("FALSE")]
	public static void FORCE_ERROR(ref RequestQuestActionBuyCommunicationPresentItem request) {
		if (DebugWeb.ASSERT_NOT_TL_DEBUG()) {
			return;
		}

		// 返して欲しいコードを以下に入力
		var fakeCode = 0;
		// Each listed case only breaks, so the request is left as it was.
		switch ((Rescode.Code)fakeCode) {

			case Rescode.Code.BuyCommunicationPresentItemInvalidParameter:
				break;
			case Rescode.Code.BuyCommunicationPresentItemInvalidQuestID:
				break;
			case Rescode.Code.BuyCommunicationPresentItemOutofSpiritBall:
				break;
			case Rescode.Code.BuyCommunicationPresentItemQuestNotInPlay:
				break;
		}
	}
}
