/*
 * Builds a local result for a communication event. It finds the event present table row tied to
 * the communication master entry, picks a result tier from that row and the offered present, and
 * writes the tier name into the response. FORCE_ERROR is a hook for forcing error codes. Both
 * methods are compiled out unless FALSE is defined.
 */
using UnityEngine;
using System.Diagnostics;
using System.Linq;
using Web;

/// <summary>
/// 対面系処理
/// </summary>
public class DebugWebQuestActionCommunication {

	/// <summary>
	/// 対面イベントの報酬をローカルで作成する.
	/// </summary>
	[Conditional("FALSE")]
	public static void MAKE_COMMUNICATION_REWARD_LOCAL(
		RequestQuestActionCommunication request,
		ref ResponseQuestActionCommunication response
	) {
		// When DebugWeb.ASSERT_WEB_CONNECT_ENABLE is true, the ref response is left exactly as the
		// caller passed it.
		if (DebugWeb.ASSERT_WEB_CONNECT_ENABLE) {
			return;
		}
		// 基礎データのロード
		var bundle = ResourceLoader.Load<EventPresentTableMasterDataBundle>(0, ResourceLoader.DataFolder.EventPresentTable);
		var communicationData = MapActionCommunicationMasterDataBundle.Load(request.action_communication_master_id);

		response = new ResponseQuestActionCommunication();
		// 判定に必要な値を取ろうね
		var yaorozuId = communicationData.yaorozuId_;

		// If no row's id_ matches, response stays a new object with nothing filled in.
		var data = bundle.values_.FirstOrDefault(e => e.id_ == communicationData.eventPresentTableId_);
		// Weights are in tier order: big success, success, normal. The last weight is the
		// remainder to 100; for example, rates 10 and 30 leave 60. If the offered present equals
		// the row's successItemId_, index 0 is forced without rolling; otherwise
		// RandomUtility.DiceToss chooses from the weights.
		if (data != null) {
			// 判定でつかう確率
			var percents = new int[] {
				data.bigSuccessRate_,
				data.successRate_,
				100 - data.bigSuccessRate_ - data.successRate_,
			};

			// プレゼント段階のn確でクリティカルとする
			var shouldBeCritical = (data.successItemId_ == request.communication_present_master_id);
			// 一旦webの式は自由とする
			var index = shouldBeCritical ? 0 : RandomUtility.DiceToss(percents);
			var presentItemData = PresentItemMasterData.Load(request.communication_present_master_id);
			// Thresholds follow the same tier order as the weights, so one index selects from both
			// arrays.
			int[] thresholds = new int[] {
				presentItemData.bigSuccessValue_,
				presentItemData.successValue_,
				presentItemData.normalValue_,
			};
			// response作ろうね
			response.rewards = new Reward();
			Reward.Likability increase = null;
			// 所属してるかで計算が変わるらしいぞ
			var follow = LoadUserData.User.YaorozuList.Exists(yaorozuId);
			var increaseValue = Mathf.CeilToInt(thresholds[index] * communicationData.likabilityUpRate_ * (follow ? 2 : 1));
			var resultNameList = new string[] { "BigSuccess", "Success", "Normal" };
			// An index of 0, 1 or 2 stores BigSuccess, Success or Normal respectively.
			response.communication_result = resultNameList[index];
			response.rewards.likabilities.Add(increase);
		}
	}
	/// <summary>
	/// リクエスト時にエラーを起こすメッセージを隠しで入れておく. FORCE_ERRORで検索
	/// 使い方：中身を操作すると、FunctionManager側で返すredirect_commandが、入れたやつになってエラーになる.
	/// コメントアウト不要！
	/// </summary>
	/// <param name="request">Request.</param>
	[Conditional("FALSE")]
	public static void FORCE_ERROR(ref RequestQuestActionCommunication request) {
		if (DebugWeb.ASSERT_NOT_TL_DEBUG()) {
			return;
		}

		// 返して欲しいコードを以下に入力
		var fakeCode = 0;
		switch ((Rescode.Code)fakeCode) {

			case Rescode.Code.CommunicationActionInvalidCommunicationPresentItem:
				break;
			case Rescode.Code.CommunicationActionInvalidParameter:
				break;
			case Rescode.Code.CommunicationActionInvalidQuestID:
				break;
			case Rescode.Code.CommunicationActionQuestNotInPlay:
			case Rescode.Code.CommunicationActionNotEnoughCommunicationPresentItem:
				break;
		}
	}
}
