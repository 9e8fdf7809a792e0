/*
 * Local quest present helpers. GET_RESPONSE finds the requested present reward on the action point
 * master and answers with a Reward, and FORCE_ERROR is a hook for error codes. Both are compiled
 * out unless FALSE is defined.
 */
using UnityEngine;
using System.Diagnostics;
using System.Linq;
using Web;

/// <summary>
/// questpresent
/// </summary>
public static class DebugWebQuestPresent {

	[Conditional("FALSE")]
	public static void GET_RESPONSE(ActionPointMasterData master, RequestQuestPresent request, ref ResponseQuestPresent response) {

		// Picks the present reward whose rewardId_ equals request.reward_id, through the N call on
		// master. With no match, the method returns and response stays the caller's value.
		var rewardData = master.N(m => m.PresentRewards.FirstOrDefault(x => (x.rewardId_ == request.reward_id)));
		if (rewardData == null) return;
		var reward = new Reward();
		var loadedRewards = RewardTableMasterData.Load(rewardData.rewardId_);

		// A null reward table load also returns before response is set.
		if (loadedRewards == null) return;

		
		if (rewardData.type_ == RewardPresentType.All) {
			foreach (var rewardFormula in loadedRewards) {
				
			}
		}
		else {
		
		}
		
		// The Reward placed here is the one created above and is still empty.
		response = new ResponseQuestPresent() { 
			rewards = reward,
		};
	}
	
	/// <summary>
	/// リクエスト時にエラーを起こすメッセージを隠しで入れておく. FORCE_ERRORで検索
	/// 使い方：中身を操作すると、FunctionManager側で返すredirect_commandが、入れたやつになってエラーになる.
	/// コメントアウト不要！
	/// </summary>
	/// <param name="request">Request.</param>
	[Conditional("FALSE")]
	public static void FORCE_ERROR(ref RequestQuestPresent request) {
		if (DebugWeb.ASSERT_NOT_TL_DEBUG()) {
			return;
		}

		// 返して欲しいコードを以下に入力
		var fakeCode = 0;
		// Each listed treasure box code just breaks.
		switch ((Rescode.Code)fakeCode) {

			case Rescode.Code.TreasureBoxActionIlligalKeyCode:
				break;
			case Rescode.Code.TreasureBoxActionInvalidMapItem:
				break;
			case Rescode.Code.TreasureBoxActionInvalidParameter:
				break;
			case Rescode.Code.TreasureBoxActionQuestNotInPlay:
			case Rescode.Code.TreasureBoxActionOutofTreasureBoxKey:
				break;
		}
	}

}
