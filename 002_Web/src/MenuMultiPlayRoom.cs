/*
 * Builds the multiplayer waiting-room screen when the singleton wakes. It creates the room UI,
 * shows the chosen quest, attaches a member manager from a prefab, registers its callbacks and
 * announces the local player to the host. Only the host sees the sally and dissolve buttons, and
 * the other players see the leave button. isDoCoroutine_ stops flows from overlapping: while the
 * host's ID request or a leave flow runs, new sally and leave requests are ignored, except a
 * host-left leave. To sally, the host asks the web API for a unique room ID and broadcasts it, and
 * every client then stores its details and loads the sally scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using PelnoTia;
using TMPro;
using Web;

/// <summary>
/// マルチプレイ用の待機画面
/// </summary>
public class MenuMultiPlayRoom : SingletonBehaviour<MenuMultiPlayRoom>
{
	//--- 自由遷移時の理由 ---//
	public enum Reason
	{
		Disconnect,   // サーバーとの切断
		LeftHost,     // ホスト切断による終了
		LeaveRoom,    // 自ら退出
	}

	#region ----- Variable & Class -----
	// ▼オブジェクト管轄
	private GameObject	object_;
	private GameObject	roomPref_;
	private Transform	root_;
	private MenuMultiPlayMemberManager	members_;
	private MenuQuestSelectDialog		dialog_;
	
	// ▼ボタン
	private ExButton	sallyBtn_;
	private ExButton	leaveBtn_;
	private ExButton	breakBtn_;
	
	// ▼戻り値管理用
	private MenuSallyParam.MultiQuestSelect	multiSelect_;
	private bool										isDoCoroutine_;

	// リソースキャッシュ用
	private starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/BattleSelect/BattleMultiBefore");
	private starling.CachedGameObject cachePref_ = new starling.CachedGameObject("UI/Menu/MultiPlayRoomPref");
	#endregion

	#region ----- Function -----

	//--- Unity event ---//
	protected override void OnAwake()
	{
		object_ = MenuInstantiateObject.Instantiate(transform, cacheObj_.I, "BattleMultiBefore");
		root_   = object_.transform.Find("Bace");
		
		dialog_ = new MenuQuestSelectDialog(root_);
		dialog_.RootObject.transform.localScale = Vector3.zero;      // おまじない

		var plate = new MenuQuestPlate(root_.Find("QuestContent/PosQuestPlate"), "QuestInfo", MenuQuestSelect.Difficulty.Normal, dialog_);
		// multiSelect_ is set only when the delivered object is a MultiQuestSelect. SallyCallback
		// and HostSallyCallbackCoroutine both read it.
		if (SingletonBehaviour<MenuManager>.Instance.DeliverObject is MenuSallyParam.MultiQuestSelect select)
		{
			multiSelect_ = select;
			plate.Setup(select.MasterData, false);
			if(select.ParamType == MenuSallyParam.Type.FreeMapSelect)
				plate.AdditionalSetupForFreeMulti();//フリーマルチ用にプレートを調整
		}

		// プレハブでの作成
		roomPref_ = Instantiate(cachePref_.I);
		roomPref_.name = "MultiPlayRoomPref";
		roomPref_.transform.SetParent(root_);
		var view = roomPref_.GetComponent<MonobitView>();
		members_ = roomPref_.GetComponent<MenuMultiPlayMemberManager>();
		// Every client sets this same fixed view ID on its room prefab, and the member manager's
		// RPCs go through this view.
		view.viewID = 1;
		
		// ▼参加者リスト初期化
		var member = root_.Find("PartyContent/PartyMember");
		// Initialize must come before the callbacks and TellSelf2Host, because it creates the list
		// and the local info that the RPC sends.
		members_.Initialize(member);
		members_.RegisterSallyCallback(SallyCallback);
		members_.RegisterLeaveCallback(LeaveCallback);
		members_.TellSelf2Host();
		
		// ▼IDの代入
		var textId     = root_.Find("PartyContent/RoomID/TextRoomID").GetComponent<TextMeshProUGUI>();
		var textManual = root_.Find("PartyContent/TextManual").GetComponent<TextMeshProUGUI>();
		textManual.text = MixedTextMasterData.GetValue("MenuMultiStartCautionMsg");
		textId.text = MonobitNetwork.room.name;

		//--- ボタン初期化 ---//
		sallyBtn_ = root_.Find("Btn/BtnSally").GetComponent<ExButton>();
		sallyBtn_.onClick.AddListener(HostSallyCallback);
		sallyBtn_.SetButtonSE(ExButton.SEType.None);

		leaveBtn_ = root_.Find("Btn/BtnLeave").GetComponent<ExButton>();
		leaveBtn_.onClick.AddListener(LeaveCallback);
		leaveBtn_.SetButtonSE(ExButton.SEType.Cancel);
		
		breakBtn_ = root_.Find("Btn/BtnDissolution").GetComponent<ExButton>();
		breakBtn_.onClick.AddListener(LeaveCallback);
		breakBtn_.SetButtonSE(ExButton.SEType.Cancel);
			
		sallyBtn_.gameObject.SetActive(MonobitNetwork.player.isHost);
		breakBtn_.gameObject.SetActive(MonobitNetwork.player.isHost);
		leaveBtn_.gameObject.SetActive(!MonobitNetwork.player.isHost);
		// The member manager enables this button only when more than one member is listed.
		members_.SetSallyButton(sallyBtn_);
		
		// The device back button runs the same leave flow, with the LeaveRoom reason.
		MenuManager.RegisterBackButtonAction(LeaveCallback);
		isDoCoroutine_ = false;
	}

	//--- public action ---//
	public IEnumerator FadeIn()
	{
		yield return null;
	}

	public IEnumerator FadeOut()
	{
		yield return null;
	}
	
	//--- リレーコールバック ---//
	private void HostSallyCallback()
	{
		if (!MonobitNetwork.player.isHost) { return; }
		if (isDoCoroutine_) { return; }
		
		// ユニークIDのリクエストコルーチンを決着までやる
		StartCoroutine(HostSallyCallbackCoroutine());
	}
	
	private void SallyCallback(string uniqueRoomId)
	{
		multiSelect_.RoomName = MonobitNetwork.room.name;
		// Your position in the member manager's list, which follows the order the host sent.
		multiSelect_.MemberIndex = members_.GetSelfMemberIndex();
		multiSelect_.UniqueRoomId = uniqueRoomId;

		SingletonBehaviour<MenuManager>.Instance.DeliverObject = multiSelect_;
		MenuManager.LoadStart(MenuManager.Scene.Sally);
	}
	
	private void LeaveCallback()
	{
		LeaveCallback(MenuMultiPlayRoom.Reason.LeaveRoom);
	}
	
	private void LeaveCallback(Reason reasonId)
	{
		// A host-left leave runs even while another flow is running, so an open prompt cannot keep
		// the player in a room with no host.
		if (isDoCoroutine_ && reasonId != Reason.LeftHost) { return; }
		
		StartCoroutine(LeaveCallbackCoroutine(reasonId));
	}

	//--- public static ---//
	public static IEnumerator LeaveAction(Action<int> callback)
	{
		var inst = MenuMultiPlayRoom.Instance;
		if (!inst.isDoCoroutine_)
		{
			inst.isDoCoroutine_ = true;
			int resIndex = 0;
			yield return MenuCommonDialog.ConfirmLeaveMulti(selNo => { resIndex = selNo; });
			if (callback != null) { callback(resIndex); }
			if (resIndex == 1)
			{
				// ルーム退室&ロビー退出
				inst.members_.LeaveRoom();
				// Each wait ends on any result other than None. Which result arrived is not
				// checked.
				yield return new WaitUntil(() => inst.members_.LatestResultId != MenuMunComponent.Result.None);
				inst.members_.LeaveLobby();
				yield return new WaitUntil(() => inst.members_.LatestResultId != MenuMunComponent.Result.None);
			}
			inst.isDoCoroutine_ = false;
		}
	}
	
	//--- コルーチン ---//
	private IEnumerator LeaveCallbackCoroutine(Reason reasonId)
	{
		// 離脱後に削除される可能性もあるため、トップレベルで開始の明示
		isDoCoroutine_ = true;
		// LeftHost always passes 1, while LeaveRoom overwrites this value with the choice made in
		// the dialog.
		int resIndex = 1;      // 強制退出時はデフォルトで退室

		switch (reasonId)
		{
		case Reason.LeftHost:
			// マルチフッターが開いている状態だと、ホスト離脱ダイアログ戻り値として表示されない
			SingletonBehaviour<TopDialogManager>.Instance.HideAllDialog();
			yield return null;      // フレームが変わるまで何故か処理されないこともある
			// ホスト家出
			// 参加者全員で終了する
			yield return MenuCommonDialog.ShowHostLeftMulti();
			yield return LeaveSelectAction(1);
			break;
		case Reason.LeaveRoom:
			// 参加済み人数を確認して退出する
			yield return MenuCommonDialog.ConfirmLeaveMulti(selNo => { resIndex = selNo; });
			yield return LeaveSelectAction(resIndex);
			break;
		case Reason.Disconnect:
			// おっと切断丸か？最寄りのホームへ
			yield return MenuCommonDialog.ShowDisconnectMulti();
			// A disconnect goes straight to the home scene, without leaving the room or the lobby
			// here.
			MenuManager.LoadStart(MenuManager.Scene.Home);
			break;
		}
		
		isDoCoroutine_ = false;
	}

	private IEnumerator LeaveSelectAction(int num)
	{
		// Any other choice, such as cancel, leaves the player in the room.
		if (num == 1)
		{
			// ルーム退室&ロビー退出
			members_.LeaveRoom();
			yield return new WaitUntil(() => members_.LatestResultId != MenuMunComponent.Result.None);
			members_.LeaveLobby();
			yield return new WaitUntil(() => members_.LatestResultId != MenuMunComponent.Result.None);

			var next = new MenuQuestSelect.DeliverParam();
			SingletonBehaviour<MenuManager>.Instance.DeliverObject = next;
			MenuManager.LoadStart(MenuManager.Scene.MultiQuestSelect);
		}
	}
	
	private IEnumerator HostSallyCallbackCoroutine()
	{
		// 忙しい時に離脱できなくなるのがしんどいので離脱不可能にする
		isDoCoroutine_ = true;      
		
		// DB上にルームを登録したという記録を残しておき、出撃の目印とする
		var request = new RequestMultiQuestCreateMultiQuestRoomUniqueId
		{
			quest_id = multiSelect_.MasterData.id_,
		};
		var webOp = new MenuWebUtility<RequestMultiQuestCreateMultiQuestRoomUniqueId, ResponseMultiQuestCreateMultiQuestRoomUniqueId>();
		yield return webOp.ExecuteCoroutine(request);
		
		// On failure nothing is broadcast, and the flag is cleared below so the host can press
		// sally again.
		if (webOp.Result == MenuWebUtility<RequestMultiQuestCreateMultiQuestRoomUniqueId, ResponseMultiQuestCreateMultiQuestRoomUniqueId>.ResultId.Complete)
		{
			members_.RequestSally(webOp.Response.room_unique_id);
		}
		
		isDoCoroutine_ = false;
		yield return null;
	}
	#endregion
}
