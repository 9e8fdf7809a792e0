/*
 * Shows the waiting room for a multiplayer action point and reports whether the player went ahead
 * with the action. SetUp must run first: it instantiates the room prefab under this object and
 * hooks up the apply and cancel buttons, which only record a choice in dialogResult_. Show joins
 * the standby room over the network, then polls RoomUpdate every frame until either a button
 * choice or a room-state result is set; the room-state result wins. RoomUpdate both detects that
 * the room has ended or started and redraws the party slots. The result callback receives true
 * only for Apply, and the recruit id is reset to -1 once the room closes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using starling;

public class MapActionStandbyRoom : MonoBehaviour
{
	public enum OpenType
	{
		None,
		Apply,
		Cancel,
	}

	readonly CachedGameObject roomPrefab_		= new CachedGameObject("UI/Map/ActionPoint/ActionPointMultiWaitingRoom");
	readonly CachedComponentFinder<UnityEngine.Animator> cachedAnimator_		= new CachedComponentFinder<UnityEngine.Animator>(string.Empty);
	CachedComponentFinder<TextMeshProUGUI> cachedTitleText_	= new CachedComponentFinder<TextMeshProUGUI>("ContentSpace/TitleText");
	CachedComponentFinder<TextMeshProUGUI> cachedCautionText_	= new CachedComponentFinder<TextMeshProUGUI>("ContentSpace/TextCaution");
	readonly CachedComponentFinder<UnityEngine.UI.Button> cachedApplyButton_	= new CachedComponentFinder<UnityEngine.UI.Button>("ContentSpace/BtnApply");
	readonly CachedComponentFinder<ExButton> cachedCancelButton_	= new CachedComponentFinder<ExButton>("BtnCancelSpace/BtnCancel");
	readonly CachedComponentFinder<UnityEngine.Transform> cachedPartyMembers_	= new CachedComponentFinder<UnityEngine.Transform>("ContentSpace/PartyMembers/Layout");

	/// <summary>
	/// Root of the instantiated room; every cached lookup resolves relative to it, so none of them
	/// work before SetUp.
	/// </summary>
	Transform root_ = null;

	/// <summary>
	/// Choice recorded by the buttons; Show resets it to None and then waits for it to change.
	/// </summary>
	OpenType dialogResult_;
	int apLocalVariableUniqId_;

	//=============================================================
	UnityEngine.Animator CachedAnimator
	{
		get {return this.cachedAnimator_.GetComponent(this.root_);}
	}

	TextMeshProUGUI TitleText
	{
		get {return cachedTitleText_.GetComponent(this.root_);}
	}

	TextMeshProUGUI CautionText
	{
		get {return cachedCautionText_.GetComponent(this.root_);}
	}

	UnityEngine.UI.Button ApplyButton
	{
		get {return cachedApplyButton_.GetComponent(this.root_);}
	}

	ExButton CancelButton
	{
		get {return cachedCancelButton_.GetComponent(this.root_);}
	}

	Transform PartyMembers
	{
		get {return cachedPartyMembers_.GetComponent(this.root_);}
	}

	public bool IsShow { get; private set; }

	public void SetUp()
	{
		var roomObject = Instantiate(this.roomPrefab_.I, this.transform, false);
		this.root_ = roomObject.transform;

		this.ApplyButton.onClick.AddListener(() => {
			OnClick(OpenType.Apply);
		});

		this.CancelButton.onClick.AddListener(() => {
			OnClick(OpenType.Cancel);
		});

		CancelButton.SetButtonSE(ExButton.SEType.Cancel);

		CachedAnimator.gameObject.SetActive(false);
	}

	public IEnumerator Show(int apLocalVariableId, int charaId, MapActionType type, System.Action<bool> result)
	{
		this.IsShow = true;
		this.dialogResult_ = OpenType.None;
		this.apLocalVariableUniqId_ = apLocalVariableId;
		if (!MapBody.Available) { yield break; }
		if (!MapBody.IsMultiQuest) { yield break; }

		var controller = MapBody.GetMultiController();
		var joinResult = MapMultiJoinStanbyRoomResult.Disconnected;
		NetworkIndicator.SetActive(true);
		yield return controller.SendJoinStandbyRoom(
			apLocalVariableId,
			charaId,
			r => joinResult = r
		);
		NetworkIndicator.SetActive(false);
		// Player list read after the join attempt; its first entry is taken as the host.
		var playerList = controller.GetPlayersInStandbyRoom(apLocalVariableId);
		if (!joinResult.IsSuccess())
		{
			if (joinResult == MapMultiJoinStanbyRoomResult.AlreadyExecuting)
			{
				yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOkWithId(
					"UnknownErrorDiagTitle", "MultiErrorActionAlready");
			}
			result(false);
			this.IsShow = false;
			yield break;
		}
		// An empty room after a successful join is handled as a failure.
		if (playerList.IsNullOrEmpty()) { result(false); this.IsShow = false; yield break; }
		var hostPlayerId = playerList.FirstOrDefault().playerId_;

		//ルームに参加した後にロックアプリが取得されるため、
		//ここで追加する
		MapBody.GetMultiController().SendRecruitApLocalVariableUniqId(apLocalVariableId);

		SetText(type);

		var roomResult = OpenType.None;
		// This first call draws the party slots before the "In" animation; its return value is
		// ignored here and read again every frame in the wait below.
		RoomUpdate(hostPlayerId, apLocalVariableId, type);

		CachedAnimator.gameObject.SetActive(true);
		yield return CachedAnimator.PlayUpdate("In");
		// Polled once per frame. A room-state result overrides a button choice: if Apply is
		// pressed in the same frame the host leaves, the outcome is Cancel.
		yield return new WaitUntil(
			() =>
			{
				roomResult = RoomUpdate(hostPlayerId, apLocalVariableId, type);
				return dialogResult_ != OpenType.None || roomResult != OpenType.None;
			}
		);
		if (roomResult != OpenType.None) 
			dialogResult_ = roomResult;

		// Cancel covers both the local cancel button and the end of the room; only the room ending
		// (roomResult Cancel) shows the disbanded notice.
		if (dialogResult_ == OpenType.Cancel)
		{
			//キャンセル中に切断ダイアログが表示される場合は待機
			if (controller != null && controller.IsDisconnectDialogOpening)
			{
				// Leaving is held back until the disconnect dialog has closed.
				yield return new WaitWhile(
					() => controller != null && controller.IsDisconnectDialogOpening);
			}

			//ロック解除
			MapBody.GetMultiController().SendLeaveStandbyRoom(apLocalVariableUniqId_);
			//ルーム解散のテキストはここで表示する
			if (roomResult == OpenType.Cancel)
			{
				yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOk(string.Empty, "ルームが解散されました");
			}
		}

		yield return CachedAnimator.PlayUpdate("Out");
		CachedAnimator.gameObject.SetActive(false);

		result(dialogResult_ == OpenType.Apply);
		this.IsShow = false;

		//ルーム終了
		MapBody.GetMultiController().SendRecruitApLocalVariableUniqId(-1);
	}

	void SetText(MapActionType type)
	{
		if (type == MapActionType.MultiNpc)
		{
			this.TitleText.text = "マルチNPC";
			this.CautionText.text = MixedTextMasterData.GetValue("MultiQuizStandbyRoomText");
		}
		else if (type == MapActionType.MultiBattle)
		{
			this.TitleText.text = "マルチバトル";
			this.CautionText.text = MixedTextMasterData.GetValue("MultiBattleStandbyRoomText");
		}
	}

	void OnClick(OpenType type)
	{
		this.dialogResult_ = type;
	}
	
	/// <summary>
	/// Returns Cancel when the room is empty, or when the host is missing from the list or not
	/// marked as in the room. Returns Apply when the first player holds a non-negative action point
	/// lock. Otherwise returns None. Only in the None case does it refresh the apply button and
	/// redraw the party slots; the redraw happens when the room's isUpdate_ flag is set, and the
	/// flag is then cleared.
	/// </summary>
	private OpenType RoomUpdate(int hostPlayerId, int apLocalVariableId, MapActionType type)
	{
		//ルーム状態
		var controller = MapBody.GetMultiController();
		var playerList = controller == null ? null : controller.GetPlayersInStandbyRoom(apLocalVariableId);
        if (playerList.CountOrDefault() <= 0) { return OpenType.Cancel; }
		var host = playerList.FirstOrDefault(x => x.playerId_ == hostPlayerId);
		if (host == null || !controller.Players.GetValueOrDefault(hostPlayerId).InRoom) 
			{ return OpenType.Cancel; }
		if (controller.Players[playerList[0].playerId_].LockApLocalVariableUniqId >= 0)
		{
			//入室中はルーム状態取得できない可能性がありAPが開始後返すため、先に処理
            return OpenType.Apply;
		}

		//一緒に挑むボタン
		this.ApplyButton.interactable = IsApplyButtonInteractable(playerList, type);

		//パーティーメンバー更新
		var room = controller.GetStandbyRoom(apLocalVariableId);
		if (room != null)
		{
			if (!room.isUpdate_) { return OpenType.None; }
			room.isUpdate_ = false;
		}

        // Slots 1 to 3 are hidden and emptied first; slot 0, the leader slot, is not reset here.
        for (int i = 1; i < 4; i++)
        {
            var partyMember = this.PartyMembers.GetChild(i);
            var charaIcon = partyMember.Find("PosCharaIcon");
            var playerIcons = partyMember.Find("IconPlayer");
            var waitingPlate = partyMember.Find("WaitingPlate");
            partyMember.gameObject.SetActive(false);
            waitingPlate.gameObject.SetActive(false);
            playerIcons.gameObject.SetActive(false);
            charaIcon.gameObject.SetActive(false);
        }

		// One slot per room capacity. Slots beyond the current list show a waiting plate, while
		// slot 0 uses the leader icon and never shows a plate. For example, with capacity 3 and 2
		// players, slots 0 and 1 show characters and slot 2 shows the waiting plate.
		for (int i = 0; i < AlneTec.NormerelNetwork.room.playerCount; i++)
		{
			var bIsNotHost = i > 0;
			var partyMember = this.PartyMembers.GetChild(i);
			var charaIcon = partyMember.Find("PosCharaIcon");
			var playerIcons = partyMember.Find(bIsNotHost ? "IconPlayer" : "IconLeader");
			partyMember.gameObject.SetActive(true);

			var bValid = playerList.Count > i;
			if (bValid)
			{
				CreateCharaIcon(charaIcon, playerIcons, playerList[i]);
			}

			if (!bIsNotHost) { continue; }
			var waitingPlate = partyMember.Find("WaitingPlate");
			waitingPlate.gameObject.SetActive(!bValid);
			playerIcons.gameObject.SetActive(bValid);
			charaIcon.gameObject.SetActive(bValid);
		}
		return OpenType.None;
	}

    /// <summary>
    /// Replaces any earlier icon under charaIcon with a fresh icon for the player's character and
    /// disables its button. Only the playerIcons child at index playerId_ is left visible, which
    /// relies on player ids being 0 to 3.
    /// </summary>
    private void CreateCharaIcon(Transform charaIcon, Transform playerIcons, MapSendStandbyRoomPlayerData playerData)
    {
        charaIcon.gameObject.SetActive(true);
        playerIcons.gameObject.SetActive(true);

        charaIcon.DestroyChildren();
        var go = Instantiate(CharaIconUtility.IconPrefab, charaIcon, false);
        var master = YaorozuMasterData.Load(playerData.charaId_);
        CharaIconUtility.SetIcon(
            go.transform,
            playerData.charaId_,
            master.character_.element_,
            master.character_.rarity_);
        go.GetComponent<Button>().enabled = false;

        for (int i = 0; i < 4; ++i)
        {
            var icon = playerIcons.GetChild(i);
            icon.gameObject.SetActive(playerData.playerId_ == i);
        }
    }

	/// <summary>
	/// Apply is enabled only for the host, meaning the first player matches the local player id;
	/// for MultiNpc the room must also be full. For example, with capacity 4 and 3 players, a
	/// MultiNpc host cannot apply but a MultiBattle host can.
	/// </summary>
	private bool IsApplyButtonInteractable(List<MapSendStandbyRoomPlayerData> playerList, MapActionType type)
	{
		if (playerList.Count <= 0) { return false; }
		bool interactable = playerList[0].playerId_ == MapBody.GetMultiController().PlayerId;
		interactable &= 
			type != MapActionType.MultiNpc || 
			!(playerList.Count < AlneTec.NormerelNetwork.room.playerCount);
		return interactable;
	}
}
