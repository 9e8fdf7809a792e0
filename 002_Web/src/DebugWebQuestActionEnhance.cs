/*
 * Debug hook for the enhance request. Calls are compiled out unless FALSE is defined, and it
 * returns early when ASSERT_NOT_TL_DEBUG is true.
 */
using UnityEngine;
using System.Diagnostics;
using Web;

/// <summary>
/// 抽選系処理
/// </summary>
public static class DebugWebQuestActionEnhance {
	/// <summary>
	/// リクエスト時にエラーを起こすメッセージを隠しで入れておく. FORCE_ERRORで検索
	/// 使い方：中身を操作すると、FunctionManager側で返すredirect_commandが、入れたやつになってエラーになる.
	/// コメントアウト不要！
	/// </summary>
	/// <param name="request">Request.</param>
	[Conditional("FALSE")]
	public static void FORCE_ERROR(ref RequestQuestActionEnhance request) {
		if (DebugWeb.ASSERT_NOT_TL_DEBUG()) {
			return;
		}

		// 返して欲しいコードを以下に入力
		var fakeCode = 0;
		// The listed cases only break, so fakeCode selects a code without editing the request.
		switch ((Rescode.Code)fakeCode) {

			case Rescode.Code.EarthTreasureActionIlligalKeyCode:
				break;
			case Rescode.Code.EarthTreasureActionInvalidQuestID:
				break;
			case Rescode.Code.EarthTreasureActionInvalidParameter:
				break;
			case Rescode.Code.EarthTreasureActionQuestNotInPlay:
				break;
		}
	}

}
