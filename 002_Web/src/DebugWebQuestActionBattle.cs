/*
 * Debug helpers for the in-quest battle call. GET_RESPONSE builds a local reward holding only the
 * dropped zenny, and FORCE_ERROR is a hook for forcing error codes. Both carry
 * Conditional("FALSE"), so their calls vanish unless that symbol is defined.
 */
using UnityEngine;
using System.Diagnostics;
using System.Collections.Generic;
using Web;

/// <summary>
/// クエスト中戦闘
/// </summary>
public static class DebugWebQuestActionBattle {

	[Conditional("FALSE")]
	public static void GET_RESPONSE(RequestQuestActionBattle request, List<BattleYaorozuData> allies, int dropZenny, ref ResponseQuestActionBattle reward) {
		// WEB接続しない場合は何もしない
		if (DebugWeb.ASSERT_WEB_CONNECT_ENABLE) {
			return;
		}

		// Replaces the caller's response with one whose rewards set only got_zenny, copied from
		// dropZenny.
		reward = new ResponseQuestActionBattle() {
			rewards = new Reward() {
				got_zenny = dropZenny,
			},
		};
	}

	/// <summary>
	/// リクエスト時にエラーを起こすメッセージを隠しで入れておく. FORCE_ERRORで検索
	/// 使い方：中身を操作すると、FunctionManager側で返すredirect_commandが、入れたやつになってエラーになる.
	/// コメントアウト不要！
	/// </summary>
	/// <param name="request">Request.</param>
	[Conditional("FALSE")]
	public static void FORCE_ERROR(ref RequestQuestActionBattle request) {
		if (DebugWeb.ASSERT_NOT_TL_DEBUG()) {
			return;
		}

		// 返して欲しいコードを以下に入力
		var fakeCode = 0;
		// A zero or negative fakeCode returns before the switch, so the default value 0 never
		// reaches it.
		if (fakeCode <= 0) {
			return;
		}
		// Every listed case only breaks, so none of these codes currently changes the request.
		switch ((Rescode.Code)fakeCode) {

			case Rescode.Code.AfterQuestBattleActionInvalidQuestID:
				break;
			case Rescode.Code.AfterQuestBattleActionIlligalKeyCode:
				break;
			case Rescode.Code.AfterQuestBattleActionEnemygroupParameterCheckFailed:
				break;
			case Rescode.Code.AfterQuestBattleActionInvalidParameter:
				break;
		}
	}

}
