/*
 * Debug hook for the blacksmith request. Calls are compiled out unless FALSE is defined. It
 * returns early for ASSERT_NOT_TL_DEBUG or for a non-positive fakeCode.
 */
using UnityEngine;
using System.Diagnostics;
using Web;

/// <summary>
/// 鍛冶屋処理
/// </summary>
public static class DebugWebQuestActionBlacksmith {
	/// <summary>
	/// リクエスト時にエラーを起こすメッセージを隠しで入れておく. FORCE_ERRORで検索
	/// 使い方：中身を操作すると、FunctionManager側で返すredirect_commandが、入れたやつになってエラーになる.
	/// コメントアウト不要！
	/// </summary>
	/// <param name="request">Request.</param>
	[Conditional("FALSE")]
	public static void FORCE_ERROR(ref RequestQuestActionBlacksmith request) {
		if (DebugWeb.ASSERT_NOT_TL_DEBUG()) {
			return;
		}

		// 返して欲しいコードを以下に入力
		var fakeCode = 0;
		// A fakeCode of zero or below skips the switch entirely.
		if (fakeCode <= 0) {
			return;
		}
		switch ((Rescode.Code)fakeCode) {

			case Rescode.Code.BlackSmithActionIlligalKeyCode:
				break;
			case Rescode.Code.BlackSmithActionInvalidQuestID:
				break;
			case Rescode.Code.BlackSmithActionInvalidParameter:
			// These six codes share one empty branch with the two cases above it, so no listed
			// code edits the request.
			case Rescode.Code.BlackSmithActionOverBlackSmithReinforceLevel:
			case Rescode.Code.BlackSmithActionOverEquipmentReinforceLevel:
			case Rescode.Code.BlackSmithActionNotEngoughZenny:
			case Rescode.Code.BlackSmithActionMaterialEquipmentInValid:
			case Rescode.Code.BlackSmithActionQuestNotInPlay:
				break;
		}
	}

}
