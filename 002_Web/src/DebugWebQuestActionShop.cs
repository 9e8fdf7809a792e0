/*
 * Local helpers for the shop call. GET_RESPONSE always yields an empty reward, and FORCE_ERROR is
 * a hook for error codes. Both are compiled out unless FALSE is defined.
 */
using UnityEngine;
using System.Diagnostics;
using Web;


public static class DebugWebQuestActionShop {
	[Conditional("FALSE")]
	public static void GET_RESPONSE(MapShopItemData item, int buyNum, ref ResponseQuestActionShop ret) {
		// No web-connect check guards this. Any compiled-in call replaces ret with a response
		// whose rewards is an empty Reward.
		ret = new ResponseQuestActionShop();
		Reward reward = new Reward();
		ret.rewards = reward;
	}

	/// <summary>
	/// リクエスト時にエラーを起こすメッセージを隠しで入れておく. FORCE_ERRORで検索
	/// 使い方：中身を操作すると、FunctionManager側で返すredirect_commandが、入れたやつになってエラーになる.
	/// コメントアウト不要！
	/// </summary>
	/// <param name="request">Request.</param>
	[Conditional("FALSE")]
	public static void FORCE_ERROR(ref RequestQuestActionShop request) {
		if (DebugWeb.ASSERT_NOT_TL_DEBUG()) {
			return;
		}

		// 返して欲しいコードを以下に入力
		var fakeCode = 0;
		// Each shop code only breaks, so the request never changes.
		switch ((Rescode.Code)fakeCode) {

			case Rescode.Code.ShopActionIlligalKeyCode:
				break;
			case Rescode.Code.ShopActionInvalidParameterActionPointID:
				break;
			case Rescode.Code.ShopActionReachedBoughtLimit:
				break;
			case Rescode.Code.ShopActionZennyNotEnough:
				break;
		}
	}

}
