/*
 * A panel where the player types a room number to join that room. The button starts
 * SearchCoroutine on a coroutine component. It joins the lobby, waits for the result, refreshes
 * the room list and looks for a room whose name equals the typed text. On a match it passes that
 * room's quest and the typed ID to the success callback. isSearching_ blocks further presses and
 * closing while a search runs. A failed join or a missing room shows a dialog and leaves the
 * lobby.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using PelnoTia;
using TMPro;

public class MenuMultiPlaySearch
{
	#region ----- Variable & Class -----
	// ▼ オブジェクト関係
	private MenuAnimatorObject	object_;
	private TMP_InputField		inputField_;
	private ExButton			button_;
	private starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/BattleSelect/Parts/MultiRoomSearch");

	// ▼ 戻り値管理
	private Action					backAction_;
	private Action<QuestMasterData, string>	callback_;

	// ▼ アクション自体の状態を管理
	private bool					isSearching_;

	private MenuMunComponent	mun_;
	#endregion



	#region ----- Function -----
	// ▼ public ... 1
	public MenuMultiPlaySearch(Transform parent)
	{
		object_ = new MenuAnimatorObject(parent, cacheObj_.I, "MultiRoomSearch");
		var root = object_.RootObject;
		var tf   = object_.RootObject.transform;
		
		// ▼ インプットフィールド初期化
		inputField_ = tf.Find("InputField").GetComponent<TMP_InputField>();
		inputField_.contentType = TMP_InputField.ContentType.IntegerNumber;
		// Only whole-number input is accepted, up to five characters.
		inputField_.characterLimit = 5;
		
		// ▼ ボタン
		button_ = tf.Find("Btn").GetComponent<ExButton>();
		button_.onClick.AddListener(ButtonEvent);
		
		isSearching_ = false;
		backAction_  = null;
		callback_    = null;

		// The panel's own network component, used to join and leave the lobby and to read the room
		// list.
		mun_ = root.AddComponent<MenuMunComponent>();
	}
	// ▲ public ... 1

	// ▼ public ... 2
	public void SetActive(bool isActive)
	{
		if (isActive)
		{
			isSearching_ = false;
			// While the panel is open the back button closes it. On closing, back goes to the
			// action given in RegisterBackAction.
			MenuManager.RegisterBackButtonAction(CloseEvent);
			object_.Animator.In();
		}
		else
		{
			MenuManager.RegisterBackButtonAction(backAction_);
			object_.Animator.Out();
		}
	}
	
	// ▼ ボタンイベント実行
	private void CloseEvent()
	{
		if (isSearching_)
			return;
		SetActive(false);
	}
	private void ButtonEvent()
	{
		if (isSearching_)
			return;

		// Set before the coroutine starts, so a second press is ignored.
		isSearching_ = true;
		var com = object_.RootObject.AddComponent<MenuCoroutineComponent>();
		com.SetCoroutine(new MenuCoroutineFunc(SearchCoroutine));
	}
	// ▲ public ... 2

	// ▼ public ... 3(戻り値の登録)
	public void RegisterSuccessCallback(Action<QuestMasterData, string> callback)
	{
		callback_ = callback;
	}

	public void RegisterBackAction(Action action)
	{
		backAction_ = action;
	}
	// ▲ public ... 3(戻り値の登録)

	// ▼ 挙動
	private IEnumerator SearchCoroutine()
	{
		isSearching_ = true;

		// プレイヤー名は何でも良さそうだがロビー退出時に自身の情報が削除されるらしいので毎回異なる名前をつけておく
		mun_.JoinLobby(Singleton<UserIdentifier.Body>.Instance.uniqueId_);

		// 完了次第終わり
		yield return new WaitUntil(() => mun_.LatestResultId != MenuMunComponent.Result.None);

		// Any result other than JoinedLobby is treated as a failed join.
		if (mun_.LatestResultId != MenuMunComponent.Result.JoinedLobby)
		{
			// なんか失敗したみたい
			// ■表示
			string title   = MixedTextMasterData.GetValue("MultiErrorJoinLobbyFailedTitle");
			string message = MixedTextMasterData.GetValue("MultiErrorJoinLobbyFailedMsg");
			yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOk(title, message);
			isSearching_ = false;
			mun_.LeaveLobby();
			yield break;
		}
		
		string roomId = inputField_.text;

		// ルーム一覧から名前の合致を検索していく
		mun_.SetRoomList();
		// Finds the first room whose name compares equal to the typed text. A missing room gives
		// null.
		var roomData = mun_.RoomList.Find(room => room.name.CompareTo(roomId) == 0);
		bool isFind = roomData != null;
		
		// 見つからない時
		if (!isFind)
		{
			// ■表示
			string title   = MixedTextMasterData.GetValue("MenuMultiRoomSearchErrorTitle");
			string message = string.Format(MixedTextMasterData.GetValue("MenuMultiRoomSearchError"), roomId);
			yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOk(title, message);
			// The lobby is left only when no room is found. On a match the player stays in the
			// lobby when the callback runs.
			mun_.LeaveLobby();
		}

		isSearching_ = false;

		// 見つけた場合はコールバックを行う
		if (isFind && callback_ != null)
		{
			// The quest ID comes from the room's "questId" custom parameter, and the cast needs
			// that value to be stored as an int.
			int questId = (int)roomData.customParameters["questId"];
			var quest = QuestMasterData.Load(questId);
			callback_(quest, roomId);
		}

		yield return null;
	}
	#endregion
}
