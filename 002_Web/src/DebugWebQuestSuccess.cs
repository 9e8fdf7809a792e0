/*
 * Local quest clear reward for offline play. It scales the quest's zenny by level difference,
 * picks a reward table key for Normal difficulty, and computes party experience. FORCE_ERROR is a
 * hook for error codes. Both are compiled out unless FALSE is defined.
 */
using UnityEngine;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using Web;

public static class DebugWebQuestSuccess {
	/// <summary>
	/// WEB接続用の本番クエスト終了を主にUserデータ処理に使用するのでこちらはリワードのresponseのみです.
	/// </summary>
	/// <param name="request">Request.</param>
	/// <param name="reward">Reward.</param>
	[Conditional("FALSE")]
	public static void GET_RESPONSE(RequestQuestSuccess request, List<QuestCharacterData> party, float puryfyPoint, ref Reward reward) {
		// WEB接続しない場合は何もしない
		if (DebugWeb.ASSERT_WEB_CONNECT_ENABLE) {
			return;
		}

		// A ResponseQuestSuccess is placed in the Reward ref, so callers receive that subtype.
		reward = new ResponseQuestSuccess();
		var questData = QuestMasterData.Load(request.quest_id);
		reward.got_zenny = questData.rewardZenny_;

		var difficulty = MenuQuestSelect.Difficulty.Normal;
		// The factor is 1.03 to the level difference; for example, 100 zenny at difference 5 is
		// about 115.9, rounded up to 116.
		var diff = Mathf.Pow(1.03f, questData.GetDifferentLevel(difficulty));
		reward.got_zenny = Mathf.CeilToInt(reward.got_zenny * diff);

		// The difficulty's int value is used as the index into rewardTableId_.
		var difOrderId = (int)difficulty;
		var reward_key = string.Empty;
		// リワードテーブルIDの配列の要素数が十分にある場合はそれを選択
		if (questData.rewardTableId_.Length > difOrderId) {
			reward_key = questData.rewardTableId_[difOrderId];
		}
		// 足りない場合は最初の物を指定
		else {
			// FirstOrDefault yields null for an empty array.
			reward_key = questData.rewardTableId_.FirstOrDefault();
		}

		if (!string.IsNullOrEmpty(reward_key)) {
		}

		// Unknown mission ids that load as null are dropped, and the purification point is rounded
		// up: 12.2 becomes 13.
		reward.exp = ExpFormula.CalcQuest(party,
			questData,
			request.mission_ids.Select(MissionMasterData.Load).Where(x => (x != null)).ToArray(),
			Mathf.CeilToInt(puryfyPoint),
			difficulty
			);
	}

	/// <summary>
	/// リクエスト時にエラーを起こすメッセージを隠しで入れておく. FORCE_ERRORで検索
	/// 使い方：中身を操作すると、FunctionManager側で返すredirect_commandが、入れたやつになってエラーになる.
	/// コメントアウト不要！
	/// </summary>
	/// <param name="request">Request.</param>
	[Conditional("FALSE")]
	public static void FORCE_ERROR(ref RequestQuestSuccess request) {
		if (DebugWeb.ASSERT_NOT_TL_DEBUG()) {
			return;
		}

		// 返して欲しいコードを以下に入力
		var fakeCode = 0;
		// With no cases, the request is never changed.
		switch ((Rescode.Code)fakeCode) {

		}
	}

}
