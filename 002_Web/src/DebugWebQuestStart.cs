/*
 * Local versions of the quest start calls. Both GET_RESPONSE overloads share CREATE_RESPONSE,
 * which builds the response and stores party and helper choices in DebugWebUserData before saving.
 * LOAD_FREE_MAP_RESPONSE and LOAD_IN_SCHEDULE_EVENT filter master data by the current local time.
 * The public methods are compiled out unless FALSE is defined, and the four non-error ones return
 * early when ASSERT_WEB_CONNECT_ENABLE is true.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using Web;

/// <summary>
/// queststart
/// </summary>
public static class DebugWebQuestStart {

	[Conditional("FALSE")]
	public static void GET_RESPONSE(RequestQuestStart request, ref ResponseQuestStart res) {
		// WEB接続しない場合は何もしない
		if (DebugWeb.ASSERT_WEB_CONNECT_ENABLE) {
			return;
		}

		// The single-play request fields pass straight into the shared builder.
		res = CREATE_RESPONSE<ResponseQuestStart>(request.quest_id, request.yaorozu_party_id, request.helper_player_info, request.helper_yaorozu_info);
	}

	[Conditional("FALSE")]
	public static void GET_RESPONSE(RequestMultiQuestStart request, ref ResponseMultiQuestStart res) {
		// WEB接続しない場合は何もしない
		if (DebugWeb.ASSERT_WEB_CONNECT_ENABLE) {
			return;
		}

		// Multi play uses the same builder; its constraint lets ResponseMultiQuestStart be created
		// there.
		res = CREATE_RESPONSE<ResponseMultiQuestStart>(request.quest_id, request.yaorozu_party_id, request.helper_player_info, request.helper_yaorozu_info);
	}

	/// <summary>
	/// Starts with an empty password and a new ActiveEvent. It then writes the party number and
	/// helpers into DebugWebUserData.Data.Quest and saves, so each call changes stored debug data.
	/// </summary>
	private static T CREATE_RESPONSE<T>(int questId, int partyId, Player helperPlaer, Yaorozu helperYaorozu) where T : ResponseQuestStart, new() {
		var ret = new T() {
			password = string.Empty,
		};

		var events = new ResponseQuestStart.ActiveEvent();
		ret.active_events = events;

        DebugWebUserData.Data.Quest.PartyNo = partyId;
        DebugWebUserData.Data.Quest.HelperPlayer = helperPlaer;
        DebugWebUserData.Data.Quest.HelperYaorozu = helperYaorozu;
        DebugWebUserData.Data.Save();
        return ret;
	}

	[Conditional("FALSE")]
	public static void LOAD_FREE_MAP_RESPONSE(int questId, ref ResponseQuestStart.FreeMapActionPoint[] ret) {
		// WEB接続しない場合は実行しない
		if (DebugWeb.ASSERT_WEB_CONNECT_ENABLE) {
			return;
		}

		// DateTime.Now is local time, so the date filters below follow the device clock.
		var now = DateTime.Now;

		var globalVariable = LoadUserData.User.GlobalVariable;
		// Keeps points whose BeginDate to EndDate range includes now, with both ends inclusive,
		// and whose DayOfWeek matches. A point with a valid GlobalVariableId also needs its stored
		// value to be at least Thresold: Thresold 3 drops value 2 and keeps 3.
		ret = FreeMapActionPointMasterDataBundle.LOAD_ALL(questId)
			.Where(a => a.BeginDate <= now)
			.Where(a => now <= a.EndDate)
			.Where(a => a.DayOfWeek.IsMatch(now.DayOfWeek))
			.Where(a => (!VariableData.IsValidVariableId(a.GlobalVariableId)) || !(globalVariable.GetValueOrDefault(a.GlobalVariableId) < a.Thresold))
			.Select(x => new ResponseQuestStart.FreeMapActionPoint() {
				action_point_master_id = x.ActionPointId,
				num = x.Num,
			})
			.ToArray()
			;
	}

	[Conditional("FALSE")]
	public static void LOAD_IN_SCHEDULE_EVENT(ref int ret) {
		// WEB接続しない場合は実行しない
		if (DebugWeb.ASSERT_WEB_CONNECT_ENABLE) {
			return;
		}

		var now = DateTime.Now;
		// Takes the first event, in LoadAll order, whose start and end dates enclose now; it is
		// null when none does.
		var inScheduleEvent = EventMasterData.LoadAll()
			.Where(a => a.startDate_ <= now)
			.Where(a => now <= a.endDate_)
			.FirstOrDefault();
		;
		// ret receives whatever the N call yields with the id_ selector.
		ret = inScheduleEvent.N(x => x.id_);
	}

	/// <summary>
	/// リクエスト時にエラーを起こすメッセージを隠しで入れておく. FORCE_ERRORで検索
	/// 使い方：中身を操作すると、FunctionManager側で返すredirect_commandが、入れたやつになってエラーになる.
	/// コメントアウト不要！
	/// </summary>
	/// <param name="request">Request.</param>
	[Conditional("FALSE")]
	public static void FORCE_ERROR(ref RequestQuestStart request) {
		if (DebugWeb.ASSERT_NOT_TL_DEBUG()) {
			return;
		}

		// 返して欲しいコードを以下に入力
		var fakeCode = 0;
		// An empty switch: the request is never altered.
		switch ((Rescode.Code)fakeCode) {

		}
	}

}
