/*
 * Local save data for a multiplayer map quest, on top of MapLocalCacheDataBase. It holds the room
 * name and id, the player id, the mission record and ids, an RPC sequence counter and a restore
 * flag. As in the single-player cache, changes only request a save, and Save writes JSON with
 * SavePassword.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class MapMultiLocalCacheData : MapLocalCacheDataBase
{
	#region variables
	[SerializeField]
	string roomName_;
	
	[SerializeField]
	string roomUniqueId_;

	[SerializeField]
	int questPlayerId_;

	[SerializeField]
	QuestMissionRecordData missionRecord_;

	[SerializeField]
	int[] missionIds_;

	[SerializeField]
	int rpcSequenceNo_;

	[SerializeField]
	bool isEnableRestore_;
	#endregion	variables

	#region accessor
	public string RoomName { get { return roomName_; } set { roomName_ = value; } }

	public string RoomUniqueId { get { return roomUniqueId_; } set { roomUniqueId_ = value; } }

	public int QuestPlayerId { get { return questPlayerId_; } set { questPlayerId_ = value; } }

	public QuestMissionRecordData MissionRecord { get { return missionRecord_; } set { missionRecord_ = value; } }

	public int[] MissionIds { get { return missionIds_; } private set { missionIds_ = value; } }

	public bool IsEnableRestore { get {return isEnableRestore_; } }
	#endregion	accessor

	#region methods
	public MapMultiLocalCacheData()
		: base()
	{
	}

	/// <summary>
	/// Returns the current number and then advances it, so a fresh cache hands out 0, 1, 2 in turn.
	/// Requesting a save lets the counter continue from the stored value after a reload.
	/// </summary>
	public int GetRpcSequenceNo()
	{
		var result = rpcSequenceNo_++;
		RequestSave();
		return result;
	}

	public void SetRoomData(string roomUniqueId, int playerId)
	{
		// The room name is only taken while connected to a room; otherwise the previous name
		// stays.
		if(AlneTec.NormerelNetwork.inRoom)
		{
			RoomName	= AlneTec.NormerelNetwork.room.name;
		}
		QuestPlayerId	= playerId;
		RoomUniqueId	= roomUniqueId;
		RequestSave();
	}

	public override void SetMapRegion(Location baseLocation)
	{
		base.SetMapRegion(baseLocation);
		RequestSave();
	}

	public override void SetMapData()
	{
		base.SetMapData();
		// Set once map data has been stored, and exposed through IsEnableRestore.
		isEnableRestore_	= true;
			
		if(MapBody.Available && MapBody.GetGameData() != null)
		{
			var game	= MapBody.GetGameData();
			MissionRecord		= game.MissionRecord;
			Party.UpdateCache(game.PartyList);
		}

		RequestSave();
	}

	public void SetMissionIds(int[] ids)
	{
		MissionIds	= ids;
		RequestSave();
	}

	protected override void Save()
	{
		SaveLoadUtility.SaveByLocal(this, null, SaveLoadFormat.Json, SavePassword);
	}
	#endregion	methods
}
