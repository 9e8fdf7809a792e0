/*
 * Wraps the MonobitNetwork lobby and room flow for the menu. The public methods start a connect,
 * lobby or room action, and the overridden network callbacks record the outcome in LatestResultId
 * and keep the room list, the host and the guest list up to date. Callers poll LatestResultId,
 * which each action resets to None before it asks the server. Joining runs as a connect first,
 * then a lobby join from OnConnectedToServer, and leaving the lobby ends in a disconnect from
 * OnLeftLobby. The static helpers store each room's latitude and longitude in its room parameters
 * and build a matching filter for random joins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PelnoTia;

public class MenuMunComponent : MunMonoBehaviour
{
	public enum Result
	{
		None,
		JoinedLobby,	// ロビーの入場
		LeftLobby,		// ロビーから退場
		InRoom,			// ルームに入場
		LeftRoom,		// ルームから退場
		ConnectToServerFailed,	// サーバー接続失敗
		ConnectionFail,			// サーバー切断
		MonobitMaxConnectionReached,	// 最大接続数に達している
		CreateRoomFailed,	// ルーム作成失敗
		JoinRoomFailed,		// ルームへ入場失敗
	}

	private Result resId_;
	public Result LatestResultId { get { return resId_; } }

	/// <summary>
	/// True from the start of a fresh JoinLobby until OnJoinedLobby runs. While it is true,
	/// OnDisconnectedFromServer leaves the result and the lists untouched.
	/// </summary>
	private bool isJoinLobby_;

	private List<RoomData> roomList_ = new List<RoomData>();
	public List<RoomData> RoomList { get { return roomList_; } }

	private MonobitPlayer host_;
	public MonobitPlayer HostData { get { return host_; } }

	private List<MonobitPlayer> guestList_ = new List<MonobitPlayer>();
	public List<MonobitPlayer> GuestList { get { return guestList_; } }

	public void JoinLobby(string playerName)
	{
		// When already connected, no reconnect is made; the lobby-joined handling runs at once,
		// which sets JoinedLobby and refreshes the room list.
		if (MonobitNetwork.isConnect)
		{
			// 接続済みならロビー入場
			OnJoinedLobby();
			return;
		}

		resId_ = Result.None;
		roomList_.Clear();
		isJoinLobby_ = true;
		host_ = null;
		guestList_.Clear();

		// Server settings and the player name are applied before ConnectServer. autoJoinLobby is
		// off because OnConnectedToServer joins the named lobby itself.
		MunServerSettings.Apply();
		MonobitNetwork.playerName = playerName;
		MonobitNetwork.autoJoinLobby = false;
		MonobitNetwork.autoRemoveInLeftRoom = true;
		MonobitNetwork.ConnectServer("StarlingMonobitVersion", null);
	}

	public void LeaveLobby()
	{
		if (!MonobitNetwork.isConnect)
		{
			// 切断済みならロビー退場
			isJoinLobby_ = false;
			OnDisconnectedFromServer();
			return;
		}

		resId_ = Result.None;
		MonobitNetwork.LeaveLobby();
	}

	public void CreateRoom(string roomName, RoomSettings settings)
	{
		if (MonobitNetwork.inRoom)
		{
			// 入場済みならルーム入場
			OnCreatedRoom();
			return;
		}

		resId_ = Result.None;
		MonobitNetwork.CreateRoom(null, settings, null);
	}

	public void JoinRoom(string keyValueFilter)
	{
		if(MonobitNetwork.inRoom)
		{
			// 入場済みならルーム入場
			OnJoinedRoom();
			return;
		}

		resId_ = Result.None;
		JoinRandomRoom(keyValueFilter);
	}

	public void LeaveRoom()
	{
		if(!MonobitNetwork.inRoom)
		{
			// 入場してない為、ルーム退場
			OnLeftRoom();
			return;
		}

		resId_ = Result.None;
		MonobitNetwork.LeaveRoom();
	}

	/// <summary>
	/// Replaces roomList_ with the server's current room data. While disconnected it does nothing,
	/// so the old list stays.
	/// </summary>
	public void SetRoomList()
	{
		if (MonobitNetwork.isConnect)
		{
			roomList_.Clear();
			roomList_.AddRange(MonobitNetwork.GetRoomData());
		}
	}

	/// <summary>
	/// Rebuilds the list from the room's players, then takes the host out so that guestList_ holds
	/// only non-host players. If no player is host, host_ becomes null and Remove(null) leaves the
	/// list unchanged.
	/// </summary>
	public void SetPlayerList()
	{
		if(MonobitNetwork.inRoom)
		{
			guestList_.Clear();
			guestList_.AddRange(MonobitNetwork.playerList);

			host_ = guestList_.Find(data => data.isHost);
			guestList_.Remove(host_);
		}
	}

	//==================================================================================

	// サーバ接続成功時に呼ばれます
	public override void OnConnectedToNormerel()
	{
		base.OnConnectedToNormerel();
	}

	// サーバへの接続失敗時に呼ばれる
	public override void OnConnectToServerFailed( DisconnectCause cause )
	{
		base.OnConnectToServerFailed(cause);

		// Failures only set LatestResultId; the lists are not cleared here.
		resId_ = Result.ConnectToServerFailed;
	}

	// サーバーから切断させられると呼ばれる
	public override void OnConnectionFail(DisconnectCause cause)
	{
		base.OnConnectionFail(cause);

		resId_ = Result.ConnectionFail;
	}

	// Monobitに接続できなかったときに呼ばれる
	public override void OnNormerelMaxConnectionReached()
	{
		base.OnNormerelMaxConnectionReached();

		resId_ = Result.MonobitMaxConnectionReached;
	}

	//==================================================================================

	// サーバーに繋がったときに呼ばれる
	public override void OnConnectedToServer()
	{
		base.OnConnectedToServer();

		// ロビーの入場処理
		MonobitNetwork.JoinLobby(new LobbyInfo { Kind = LobbyKind.NORMAL, Name = "StarlingMonobitLobby" });
	}

	// ロビーに入室したときに呼ばれる
	public override void OnJoinedLobby()
	{
		base.OnJoinedLobby();

		// Clearing the flag here lets later disconnects run the cleanup in
		// OnDisconnectedFromServer.
		isJoinLobby_ = false;
		resId_ = Result.JoinedLobby;

		// ルームリスト更新通知がこないのでここでリストを作っておく
		OnReceivedRoomListUpdate();
	}

	// ルームのリストを受信した時に呼ばれる
	public override void OnReceivedRoomListUpdate()
	{
		base.OnReceivedRoomListUpdate();

		SetRoomList();
	}

	// ルーム作成後の通知時に呼ばれる
	public override void OnCreatedRoom()
	{
		base.OnCreatedRoom();

		resId_ = Result.InRoom;

		// 入場者リスト
		SetPlayerList();
	}

	// ルーム作成失敗時に呼ばれる
	public override void OnCreateRoomFailed(object[] codeAndMsg)
	{
		base.OnCreateRoomFailed(codeAndMsg);

		resId_ = Result.CreateRoomFailed;
	}

	// ルーム入場時に呼ばれる
	public override void OnJoinedRoom()
	{
		base.OnJoinedRoom();

		resId_ = Result.InRoom;

		// 入場者リスト
		SetPlayerList();
	}

	// ルーム入場失敗時に呼ばれる
	public override void OnJoinRoomFailed(object[] codeAndMsg)
	{
		base.OnJoinRoomFailed(codeAndMsg);

		resId_ = Result.JoinRoomFailed;
	}

	// Random入場失敗時に呼ばれる
	public override void OnNormerelRandomJoinFailed(object[] codeAndMsg)
	{
		base.OnNormerelRandomJoinFailed(codeAndMsg);

		resId_ = Result.JoinRoomFailed;
	}

	// 自分以外の入場者を取得
	public override void OnOtherPlayerConnected(MonobitPlayer newPlayer)
	{
		base.OnOtherPlayerConnected(newPlayer);

		// Appends without a duplicate check; the next SetPlayerList rebuilds the list from the
		// server.
		guestList_.Add(newPlayer);
	}

	// ホスト権限が移譲されると呼ばれる
	public override void OnHostChanged(MonobitPlayer newHost)
	{
		base.OnHostChanged(newHost);

		// The new host is taken out of guestList_; the previous host is not added back here.
		host_ = newHost;
		guestList_.Remove(host_);
	}

	// 他プレイヤーが退室した際に呼ばれる
	public override void OnOtherPlayerDisconnected(MonobitPlayer otherPlayer)
	{
		base.OnOtherPlayerDisconnected(otherPlayer);

		guestList_.Remove(otherPlayer);
	}

	// ルーム退室時に呼ばれる
	public override void OnLeftRoom()
	{
		base.OnLeftRoom();

		resId_ = Result.LeftRoom;

		guestList_.Clear();
	}

	// ロビーから退室したときに呼ばれる
	public override void OnLeftLobby()
	{
		base.OnLeftLobby();

		// 切断処理
		MonobitNetwork.DisconnectServer();
	}

	// サーバーから切断させられたとき呼ばれる
	public override void OnDisconnectedFromServer()
	{
		base.OnDisconnectedFromServer();

		if(isJoinLobby_)
		{
			// ロビー入室中は処理しない
			return;
		}

		resId_ = Result.LeftLobby;
		roomList_.Clear();
		guestList_.Clear();
	}

	//==================================================================================

	public static string CreateKeyValueFilter(Location locate, string roomName)
	{
		// 緯度経度から三角関数を促進させる計算
		double degToRad = Mathf.Deg2Rad;
		// Math.Sin and Math.Cos take radians. The filter's right side is the spherical law of
		// cosines: for a room whose parameters came from CreateRoomSettings, it equals the cosine
		// of the angle between the room's location and this one. The condition therefore keeps
		// rooms within the angle given by the constant, as well as matching roomname. For example,
		// a room at the same location gives 1, which passes for any threshold.
		double longitude = degToRad * locate.longitude_;
		double latitude = degToRad * locate.latitude_;

		// 条件検索フィルタ作成
		string filter = string.Format(
			"{0} <= sinLatitude * {1} + cosLatitude * {2} * (cosLongitude * {3} + sinLongitude * {4}) AND roomname = {5}",
			Math.Cos(4.7088369172814315e-05), Math.Sin(latitude), Math.Cos(latitude), Math.Cos(longitude), Math.Sin(longitude), roomName);
		return filter;
	}

	public static RoomSettings CreateRoomSettings(Location locate, int questId)
	{
		// 緯度経度から三角関数を促進させる計算
		double degToRad = Mathf.Deg2Rad;
		// Storing sines and cosines instead of raw degrees lets the filter from
		// CreateKeyValueFilter evaluate the angle with plain products and sums.
		double longitude = degToRad * locate.longitude_;
		double latitude = degToRad * locate.latitude_;

		// 野良検索に使うroomParametersのキー
		Hashtable keyParameters = new Hashtable();
		keyParameters["sinLongitude"] = Math.Sin(longitude);
		keyParameters["sinLatitude"] = Math.Sin(latitude);
		keyParameters["cosLongitude"] = Math.Cos(longitude);
		keyParameters["cosLatitude"] = Math.Cos(latitude);
		keyParameters["questId"] = questId;

		// 設定
		RoomSettings settings = new RoomSettings();
		settings.roomParameters = keyParameters;
		settings.lobbyParameters = new string[] { "sinLongitude", "sinLatitude", "cosLongitude", "cosLatitude", "questId" };
		// Four players, the same as the maxPlayer that JoinRandomRoom passes.
		settings.maxPlayers = 4;
		settings.isOpen = true;
		settings.cleanupCacheOnLeave = true;
		settings.isVisible = true;

		return settings;
	}

	public static void JoinRandomRoom(string keyValueFilter)
	{
		byte maxPlayer = 4;
		Definitions.MatchmakingMode matchingMode = Definitions.MatchmakingMode.RANDOM;

		LobbyInfo lobbyInfo = new LobbyInfo();
		lobbyInfo.Kind = LobbyKind.NORMAL;
		lobbyInfo.Name = "StarlingMonobitLobby";

		MonobitNetwork.JoinRandomRoom(null, maxPlayer, matchingMode, lobbyInfo, keyValueFilter);
	}
}
