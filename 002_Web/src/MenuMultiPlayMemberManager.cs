/*
 * Keeps the room's member list, at most four entries, in step across the network and shows it in
 * four UI slots. A joining client sends its own info to the host through RegisterMember. The host
 * adds that entry, sends every entry it knows to the other players, and then sends the order of
 * network IDs. SortByInfoList only stores that order, and Update starts the reorder coroutine on
 * the next frame. RPC handlers, disconnects and icon loads only raise flags, and Update does the
 * redraw. Initialize must run first, because it creates the flags, list, lock and local info that
 * every other member uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using PelnoTia;

public class MenuMultiPlayMemberManager : MenuMunComponent
{
	#region ----- Variable & Class -----
	// ▼ オブジェクト制御用
	private Transform		root_;
	private MenuMultiPlayMember[]	member_;
	/// <summary>
	/// Network IDs in the host's order, with -1 for empty slots. SortByInfoList writes this field
	/// and SortByCoroutine reads it.
	/// </summary>
	private int[]					sortIds_;

	// ▼ 各時とコルーチンの実行に関する
	private Action<string>		sallyAction_;
	private Action<MenuMultiPlayRoom.Reason>	leaveAction_;
	
	// ▼ データ管理系
	private MenuMultiPlayMemberData.Info	myInfo_;
	private MenuMultiPlayMemberList			dataList_;
	private Button							sallyButton_;
	/// <summary>
	/// Held while registering and while the host sends its order, so the list does not change while
	/// it is being sent.
	/// </summary>
	private object							registerMutex_;

	/// <summary>
	/// A bool whose reads and writes each happen under its own lock. A read followed by a set is
	/// two separate locked steps.
	/// </summary>
	private class FlagImpl
	{
		bool	isTrue_;
		object	mutex_;

		public FlagImpl()
		{
			isTrue_ = false;
			mutex_ = new object();
		}

		public void Set(bool isTrue)
		{
			lock (mutex_)
			{
				isTrue_ = isTrue;
			}
		}

		public bool IsTrue()
		{
			bool isTrue = false;
			
			lock (mutex_)
			{
				isTrue = isTrue_;
			}

			return isTrue;
		}
	}

	// ▼ パッチ当て用
	private FlagImpl	isNeedUpdate_;
	private FlagImpl	isNeedSort_;
	#endregion

	#region ----- Function -----
	// ▼ Unityフック ※Awakeは独自を作成したInitialize関数をお使いください
	void Update()
	{
		if (member_ == null) { return; }

		bool isSort = isNeedSort_.IsTrue();
		if (isSort)
		{
			// Cleared before the coroutine starts, so one sort request starts only one coroutine.
			isNeedSort_.Set(false);   
			StartCoroutine(SortByCoroutine());
		}

		bool isUpdate = isNeedUpdate_.IsTrue();
		if (!isUpdate) { return; }
		
		// 参加者の情報を入力
		isNeedUpdate_.Set(false);
		for (int i = 0; i < member_.Length; ++i)
		{
			MenuMultiPlayMember member = member_[i];

			// Slots past the end of the list are hidden. For example, with two members, slots 2
			// and 3 are turned off.
			if (dataList_.Count <= i)
			{
				member.SetActive(false);
				continue;
			}

			var data = dataList_.GetByIndex(i);
			bool isUltraRare = data.MasterData.character_.rarity_ == RarityValue.Type.UR;

			// オブジェクトをONにして参加者の情報を入力する
			member.SetActive(true);
			// The last argument marks the slot that holds the local player.
			member.Setup(data.Icon, data.Frame, data.Plate, isUltraRare, data.PlayerName, data.MonobitId == myInfo_.monobitId_);
		}

		if (sallyButton_ != null)
		{
			// With only yourself in the room (Count 1) the button stays disabled. It is enabled
			// once there are two or more members.
			sallyButton_.interactable = 1 < dataList_.Count;
		}
	}

	//--- 初期化 ---//
	public void Initialize(Transform root)
	{
		registerMutex_ = new object();
		root_ = root;
		member_ = new MenuMultiPlayMember[4];
		dataList_ = new MenuMultiPlayMemberList();

		// 自身のデータ
		var user   = Singleton<LoadUserData>.Instance.Data;
		int index  = Singleton<MenuLocalDataUtility>.Instance.GetCurrentPartyIndex();
		var player = user.Player;
		myInfo_ = new MenuMultiPlayMemberData.Info(
				user.PartyList[index].YaorozuList[0].Data.MasterId,
				MonobitNetwork.player.ID,
				player.Name
		);
		
		// メンバープレハブの初期化
		for (int i = 0; i < root_.childCount && i < 4; ++i)
		{
			// Uses a two-digit index, so i = 3 finds "Member03/PosMultiMember03". The slot number
			// passed in is i + 1.
			string iStr = string.Format("{0:d2}", i);
			var posMember = root_.Find("Member" + iStr + "/PosMultiMember" + iStr);
			member_[i] = new MenuMultiPlayMember(posMember, i + 1);
			member_[i].SetActive(false);
		}

		isNeedUpdate_ = new FlagImpl();
		isNeedSort_   = new FlagImpl();
		// Starts with an update pending, so the first Update draws the slots once.
		isNeedUpdate_.Set(true);
		isNeedSort_.Set(false);
		sortIds_ = null;

		// ルームリストを設定
		SetRoomList();
		// プレイヤーリストを設定
		SetPlayerList();
	}

	// ▼ PRC
	[MunRPC]
	private void RegisterMember(int masterId, int monobitId, string playerName)
	{
		lock (registerMutex_)
		{
			// A registration is dropped when four members are already listed.
			if (4 <= dataList_.Count) { return; }

			// Add reports whether it made a new entry. Only a new entry starts an icon load, so a
			// repeated broadcast of the same member does not load the icon again.
			bool isAdded = dataList_.Add(masterId, monobitId, playerName);
			MenuMultiPlayMemberData data = dataList_.GetByMonobitId(monobitId);

			if (isAdded)
			{
				var com = gameObject.AddComponent<MenuCoroutineComponent>();
				com.SetCoroutine(new MenuCoroutineFunc<MenuMultiPlayMemberData>(LoadIcon, data));
			}

			// Only the host relays. It sends every entry, including ones the others already have,
			// and then its order, so each client ends with the host's list and order.
			if (MonobitNetwork.player.isHost)
			{
				for (int i = 0; i < dataList_.Count; ++i)
				{
					MenuMultiPlayMemberData target = dataList_.GetByIndex(i);
					this.RPC("RegisterMember", MonobitTargets.Others, target.MasterId, target.MonobitId, target.PlayerName);
				}
				TellHostOrder();
			}
		}
	}

	[MunRPC]
	private void CallSallyCallback(string uniqueRoomId)
	{
		if (sallyAction_ == null) { return; }
		sallyAction_(uniqueRoomId);
	}

	[MunRPC]
	private void SortByInfoList(int[] players)
	{
		isNeedSort_.Set(true);
		sortIds_ = players;
	}

	// ▼ PRCの呼び出し
	public void TellSelf2Host()
	{
		var info = myInfo_;
		this.RPC("RegisterMember", MonobitTargets.Host, info.masterId_, info.monobitId_, info.playerName_);
	}

	// ▼ 行ったRPCに対しての戻り値を返すコールバックは登録していません
	public void RequestSally(string uniqueRoomId)
	{
		// Sent to all players, the sender included, so the host also runs its own sally callback.
		this.RPC("CallSallyCallback", MonobitTargets.All, uniqueRoomId);
	}

	/// <summary>
	/// Builds four network IDs in list order and pads the rest with -1. For example, members 5 and
	/// 9 give {5, 9, -1, -1}.
	/// </summary>
	private void TellHostOrder()
	{
		// ※参照が飛んでいるため、配列に単純値渡しで大丈夫そう
		int[] ids = new int[4];
		int i = 0;
		for (; i < dataList_.Count; ++i)
		{
			ids[i] = dataList_.GetByIndex(i).MonobitId;
		}
		for (; i < 4; ++i)
		{
			ids[i] = -1;
		}

		this.RPC("SortByInfoList", MonobitTargets.Others, (object)ids);
	}

	private IEnumerator SortByCoroutine()
	{
		// Waits until the list holds at least as many entries as there are non-negative IDs. For
		// {5, 9, -1, -1} it waits for two, so Replace does not run before the relayed
		// registrations arrive.
		yield return new WaitUntil(
			() => dataList_.Count >= sortIds_.Count(id => id >= 0)
		);
		
		// データを入れ替え
		dataList_.Replace(sortIds_);
		isNeedUpdate_.Set(true);
	}

	// ▼ ホスト交代時に呼ばれる ※本来拾うのはMonobitViewだけど、何故かこのクラスまで来るので活用
	public override void OnHostChanged(MonobitPlayer newHost)
	{
		base.OnHostChanged(newHost);

		if (leaveAction_ != null)
		{
			leaveAction_(MenuMultiPlayRoom.Reason.LeftHost);
		}
	}

	public override void OnOtherPlayerDisconnected(MonobitPlayer otherPlayer)
	{
		base.OnOtherPlayerDisconnected(otherPlayer);

		// A player who is not in the list is ignored. Only a listed player is removed and triggers
		// a redraw.
		MenuMultiPlayMemberData member = dataList_.GetByMonobitId(otherPlayer.ID);
		if (member != null)
		{
			dataList_.Remove(member);
			isNeedUpdate_.Set(true);
		}

		// The host resends its order after the removal, so the others get an order without the
		// player who left.
		if (MonobitNetwork.player.isHost)
		{
			lock (registerMutex_)
			{
				TellHostOrder();
			}
		}
	}

	public void RegisterSallyCallback(Action<string> callback)
	{
		sallyAction_ = callback;
	}

	public void RegisterLeaveCallback(Action<MenuMultiPlayRoom.Reason> callback)
	{
		leaveAction_ = callback;
	}

	public int GetSelfMemberIndex()
	{
		return dataList_.FindIndex(myInfo_.monobitId_);
	}

	public void SetSallyButton(Button button)
	{
		sallyButton_ = button;
	}

	public override void OnDisconnectedFromServer()
	{
		base.OnDisconnectedFromServer();

		// Acts only when the latest result is LeftLobby.
		if (LatestResultId == Result.LeftLobby)
		{
			// 下の階層で退出できなかった場合に備えて実行
			leaveAction_(MenuMultiPlayRoom.Reason.Disconnect);
		}
	}

	//--- String Lot Data ---//
	private IEnumerator LoadIcon(MenuMultiPlayMemberData data)
	{
		yield return data.LoadIcon();
		// Redraws so the slot shows the icon that just loaded.
		isNeedUpdate_.Set(true);
	}
	
	private IEnumerator ShowOkDialog(string form)
	{
		yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOk("error", form, null, null);
	}

	#endregion
}
