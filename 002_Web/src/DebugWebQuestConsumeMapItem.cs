/*
 * Debug hook that can alter a map item consumption request so that it asks for more items than are
 * held. Calls are compiled out unless FALSE is defined.
 */
using UnityEngine;
using System.Diagnostics;
using Web;

/// <summary>
/// questconsumemapitem
/// </summary>
public class DebugWebQuestConsumeMapItem {
	/// <summary>
	/// リクエスト時にエラーを起こすメッセージを隠しで入れておく. FORCE_ERRORで検索
	/// 使い方：中身を操作すると、FunctionManager側で返すredirect_commandが、入れたやつになってエラーになる.
	/// コメントアウト不要！
	/// </summary>
	/// <param name="request">Request.</param>
	[Conditional("FALSE")]
	public static void FORCE_ERROR(ref RequestQuestConsumeMapItem request) {
		if (DebugWeb.ASSERT_NOT_TL_DEBUG()) {
			return;
		}

		// 返して欲しいコードを以下に入力
		var fakeCode = 0;
		switch ((Rescode.Code)fakeCode) {

			// Asks for ten more than the stock held, looked up by item_type parsed as ItemType;
			// for example, 4 in stock gives item_num 14.
			case Rescode.Code.ConsumeMapItemItemIsNotEnough:
				// 数が多くて持ってない場合
				request.item_num = LoadUserData.User.GetItemStockNum(request.item_type.Parse<ItemType>(), request.item_id) + 10;
				break;
			case Rescode.Code.ConsumeMapItemQuestNotInPlay:
				// 本物からのみ返す
				break;
		}
	}

}
