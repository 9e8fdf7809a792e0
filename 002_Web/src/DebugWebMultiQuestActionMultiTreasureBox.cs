/*
 * Debug hook that can change a multi treasure box request before it is sent. Because of
 * Conditional("FALSE"), calls to it are compiled out unless the FALSE symbol is defined.
 */
using UnityEngine;
using System.Diagnostics;
using Web;

/// <summary>
/// multiquestactionmultitreasurebox
/// </summary>
public class DebugWebMultiQuestActionMultiTreasureBox {
	/// <summary>
	/// リクエスト時にエラーを起こすメッセージを隠しで入れておく. FORCE_ERRORで検索
	/// 使い方：中身を操作すると、FunctionManager側で返すredirect_commandが、入れたやつになってエラーになる.
	/// コメントアウト不要！
	/// </summary>
	/// <param name="request">Request.</param>
	[Conditional("FALSE")]
	public static void FORCE_ERROR(ref RequestMultiQuestActionMultiTreasureBox request) {
		// When DebugWeb.ASSERT_NOT_TL_DEBUG() returns true, the method ends before it touches the
		// request.
		if (DebugWeb.ASSERT_NOT_TL_DEBUG()) {
			return;
		}

		// 返して欲しいコードを以下に入力
		var fakeCode = 0;
		// Set fakeCode to the numeric value of a Rescode.Code. Only the case listed below edits
		// the request; any other value leaves it unchanged.
		switch ((Rescode.Code)fakeCode) {
		case Rescode.Code.TreasureBoxActionMultiActionPointUnlockable:
			// マルチ人数０をすると一応エラー起こる
			request.member_count = 0;
			break;
		}
	}
}
