/*
 * Local treasure box results for single and multi play. Both GET_RESPONSE overloads roll the
 * unlock with RandomUtility.CoinToss, using the chance from GET_BOX_OPEN_PERCENT. The multi
 * overload also builds one reward slot per player. FORCE_ERROR is a hook for forcing error codes.
 * The public methods are compiled out unless FALSE is defined.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using System.Linq;
using Web;

/// <summary>
/// 宝箱
/// </summary>
public class DebugWebQuestActionTreasureBox {
	public DebugWebQuestActionTreasureBox() {
	}

	[Conditional("FALSE")]
    public static void GET_RESPONSE(RequestQuestActionTreasureBox request, MapActionTreasureBoxMasterData data, ref ResponseQuestActionTreasureBox ret) {
		// WEB接続しない場合は何もしない
		if (DebugWeb.ASSERT_WEB_CONNECT_ENABLE) {
			// Returns without touching ret when ASSERT_WEB_CONNECT_ENABLE is true.
			return;
		}

		// is_unlocked comes from the coin toss, and rewards is an empty Reward either way.
		ret = new ResponseQuestActionTreasureBox();

		// 解除成功か
		ret.is_unlocked = RandomUtility.CoinToss(GET_BOX_OPEN_PERCENT(data));
		// reqward装填
		ret.rewards = new Reward();
		if (ret.is_unlocked) {
		}
	}

	[Conditional("FALSE")]
	public static void GET_RESPONSE(RequestMultiQuestActionMultiTreasureBox request, MapActionMultiTreasureBoxMasterData data, ref ResponseMultiQuestActionMultiTreasureBox ret) {
		// WEB接続しない場合は何もしない
		if (DebugWeb.ASSERT_WEB_CONNECT_ENABLE) {
			return;
		}

		// Same unlock roll as the single-player overload, then one reward slot is built per
		// player.
		ret = new ResponseMultiQuestActionMultiTreasureBox();

		ret.is_unlocked = RandomUtility.CoinToss(GET_BOX_OPEN_PERCENT(data));

		// The array has one slot per connected player when multi-connected, else a single slot;
		// for example, three players give length 3.
		var playerCount = MapBody.IsMultiConnect ? MapBody.GetMultiController().Players.Count() : 1;
		ret.rewards = new ResponseMultiQuestActionMultiTreasureBox.PlayerReward[playerCount];
		// Each slot, by the player's position in Players, gets that player's PlayerUniqueId and
		// its own new Reward.
		foreach (var x in MapBody.GetMultiController().Players.Select((v, i) => new { v, i })) {
			ret.rewards[x.i] = new ResponseMultiQuestActionMultiTreasureBox.PlayerReward();
			ret.rewards[x.i].player_unique_id = x.v.Value.PlayerUniqueId;
			ret.rewards[x.i].reward_info = new Reward();
		}
		// シングルの場合は自分にした
		if (!MapBody.IsMultiConnect) {
			// When not multi-connected, slot 0 is replaced with the local player's id and a fresh
			// Reward.
			ret.rewards[0] =
				new ResponseMultiQuestActionMultiTreasureBox.PlayerReward() {
					player_unique_id = LoadUserData.Player.PlayerId,
					reward_info = new Reward()
				};
		}
		// After an unlock, every slot's reward_info points to slot 0's Reward object, so all
		// players share one instance.
		if (ret.is_unlocked) {
			foreach (var reward in ret.rewards) {
				reward.reward_info = ret.rewards[0].reward_info;
			}
		}
	}

	/// <summary>
	/// 宝箱のオープン率を返します
	/// </summary>
	private static float GET_BOX_OPEN_PERCENT(MapActionTreasureBoxMasterData data) {
		// Adds the master successRate_ to the value the N call yields from
		// GetTreasureUnlockOddsPercent; for example, 40 and 10 give 50 for CoinToss.
		return data.successRate_ + MapBody.GetGameData().N(g => g.AbilityController.GetTreasureUnlockOddsPercent());
	}

	/// <summary>
	/// リクエスト時にエラーを起こすメッセージを隠しで入れておく. FORCE_ERRORで検索
	/// 使い方：中身を操作すると、FunctionManager側で返すredirect_commandが、入れたやつになってエラーになる.
	/// コメントアウト不要！
	/// </summary>
	/// <param name="request">Request.</param>
	[Conditional("FALSE")]
	public static void FORCE_ERROR(ref RequestQuestActionTreasureBox request) {
		if (DebugWeb.ASSERT_NOT_TL_DEBUG()) {
			return;
		}

		// 返して欲しいコードを以下に入力
		var fakeCode = 0;
		// Each treasure box case only breaks.
		switch ((Rescode.Code)fakeCode) {

			case Rescode.Code.TreasureBoxActionIlligalKeyCode:
				break;
			case Rescode.Code.TreasureBoxActionInvalidMapItem:
				break;
			case Rescode.Code.TreasureBoxActionInvalidParameter:
				break;
			case Rescode.Code.TreasureBoxActionQuestNotInPlay:
			case Rescode.Code.TreasureBoxActionOutofTreasureBoxKey:
				break;
		}
	}

}
