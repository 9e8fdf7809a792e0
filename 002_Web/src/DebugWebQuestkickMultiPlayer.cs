using UnityEngine;
using System.Diagnostics;
using Web;

/// <summary>
/// questkickmultiplayer
/// </summary>
public class DebugWebQuestkickMultiPlayer {
	/// <summary>
	/// リクエスト時にエラーを起こすメッセージを隠しで入れておく. FORCE_ERRORで検索
	/// 使い方：中身を操作すると、FunctionManager側で返すredirect_commandが、入れたやつになってエラーになる.
	/// コメントアウト不要！
	/// </summary>
	/// <param name="request">Request.</param>
	[Conditional("FALSE")]
	public static void FORCE_ERROR(ref RequestQuestkickMultiPlayer request) {
		// Debug builds that are not the TL debug target leave the request untouched.
		if (DebugWeb.ASSERT_NOT_TL_DEBUG()) {
			return;
		}

		// 返して欲しいコードを以下に入力
		var fakeCode = 0;
		switch ((Rescode.Code)fakeCode) {

		}
	}

}
