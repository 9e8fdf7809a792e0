/*
 * Builds a local viewable-quest response listing every quest master id, unless the web-connect
 * flag is set.
 */
using UnityEngine;
using System.Diagnostics;
using System.Linq;
using Web;

/// <summary>
/// questgetviewable
/// </summary>
public class DebugWebQuestGetViewable {
	public DebugWebQuestGetViewable() {
	}
	
	[Conditional("FALSE")]
	public static void GET_RESPONSE_SINGLE(RequestQuestGetViewable request, ref ResponseQuestGetViewable response) {
		// WEB接続しない場合は何もしない
		if (DebugWeb.ASSERT_WEB_CONNECT_ENABLE) {
			return;
		}
		response = new ResponseQuestGetViewable();
		// The ids appear in LoadAll order.
		response.quest_id = QuestMasterData.LoadAll().Select(m => m.id_).ToArray();
    }

}
