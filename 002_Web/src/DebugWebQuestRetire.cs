/*
 * Local quest retire helpers. GET_RESPONSE yields an empty Reward, and FORCE_ERROR has an empty
 * switch. Both are compiled out unless FALSE is defined.
 */
using UnityEngine;
using System.Diagnostics;
using Web;

/// <summary>
/// questretire
/// </summary>
public static class DebugWebQuestRetire {

	[Conditional("FALSE")]
	public static void GET_RESPONSE(RequestQuestRetire request, ref Reward reward) {
		// WEB接続しない場合は何もしない
		if (DebugWeb.ASSERT_WEB_CONNECT_ENABLE) {
			// When ASSERT_WEB_CONNECT_ENABLE is true, the caller's reward is kept as passed.
			return;
		}

		// Replaces reward with a new Reward that has no fields set.
		reward = new Reward() {
		};
	}

	/// <summary>
	/// リクエスト時にエラーを起こすメッセージを隠しで入れておく. FORCE_ERRORで検索
	/// 使い方：中身を操作すると、FunctionManager側で返すredirect_commandが、入れたやつになってエラーになる.
	/// コメントアウト不要！
	/// </summary>
	/// <param name="request">Request.</param>
	[Conditional("FALSE")]
	public static void FORCE_ERROR(ref RequestQuestRetire request) {
		if (DebugWeb.ASSERT_NOT_TL_DEBUG()) {
			return;
		}

		// 返して欲しいコードを以下に入力
		var fakeCode = 0;
		switch ((Rescode.Code)fakeCode) {

		}
	}

}
