/*
 * Local quest resume helpers. GET_RESPONSE returns a blank response, and FORCE_ERROR has an empty
 * switch. Both are compiled out unless FALSE is defined.
 */
using UnityEngine;
using System.Diagnostics;
using Web;

/// <summary>
/// questresume
/// </summary>
public static class DebugWebQuestResume {

	[Conditional("FALSE")]
	public static void GET_RESPONSE(RequestQuestResume request, ref ResponseQuestResume response) {
        var data = DebugWebUserData.Data;
		// No web-connect check guards this, so a compiled-in call always replaces response with a
		// new object with no fields set.
		response = new ResponseQuestResume() {
		};
	}

	/// <summary>
	/// リクエスト時にエラーを起こすメッセージを隠しで入れておく. FORCE_ERRORで検索
	/// 使い方：中身を操作すると、FunctionManager側で返すredirect_commandが、入れたやつになってエラーになる.
	/// コメントアウト不要！
	/// </summary>
	/// <param name="request">Request.</param>
	[Conditional("FALSE")]
	public static void FORCE_ERROR(ref RequestQuestResume request) {
		if (DebugWeb.ASSERT_NOT_TL_DEBUG()) {
			return;
		}

		// 返して欲しいコードを以下に入力
		var fakeCode = 0;
		// With no cases, the request never changes.
		switch ((Rescode.Code)fakeCode) {

		}
	}

}
