/*
 * Debug hook for the inn request. Calls are compiled out unless FALSE is defined, and it returns
 * early when ASSERT_NOT_TL_DEBUG is true.
 */
using UnityEngine;
using System.Diagnostics;
using Web;


/// <summary>
/// 休憩所
/// </summary>
public class DebugWebQuestActionInn {
	/// <summary>
	/// リクエスト時にエラーを起こすメッセージを隠しで入れておく. FORCE_ERRORで検索
	/// 使い方：中身を操作すると、FunctionManager側で返すredirect_commandが、入れたやつになってエラーになる.
	/// コメントアウト不要！
	/// </summary>
	/// <param name="request">Request.</param>
	[Conditional("FALSE")]
	public static void FORCE_ERROR(ref RequestQuestActionInn request) {
		if (DebugWeb.ASSERT_NOT_TL_DEBUG()) {
			return;
		}

		// 返して欲しいコードを以下に入力
		var fakeCode = 0;
		switch ((Rescode.Code)fakeCode) {

			case Rescode.Code.InnActionIlligalKeyCode:
				break;
			case Rescode.Code.InnActionInvalidParameter:
			// These three codes share the empty branch, so no fakeCode edits the request.
			case Rescode.Code.InnActionQuestNotInPlay:
			case Rescode.Code.InnActionZennyNotEnough:
				break;
		}
	}

}
