/*
 * Defines the serializable payloads exchanged over multiplayer RPCs: action point id remaps, item
 * counts, standby room rosters, candidate locations, per-player data, a full restore snapshot,
 * dynamic spawn results and a (player, sequence) identifier. Most are plain field bags. The logic
 * lives in the constructors that capture state from the running map: MapSendResoreData reads
 * MapBody's game data, and the player data asks MapGuideManager for the current guide point.
 * MapSendActionPointLocationList packs its locations into one Base64 string, and
 * MapSendRpcDataIdentifier gives value equality over its two ints.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class MapSendReplaceActionPointIds {
    public int sourceUniqueId_;
    public int destUniqueId_;
}

[System.Serializable]
public class MapSendItemData {
    public int itemType_;
    public int itemId_;
    public int itemNum_;
}

[System.Serializable]
public class MapSendStandbyRoomPlayerData {
    public int playerId_;
    public int charaId_;
}

[System.Serializable]
public class MapSendReplaceActionPointIdList {
    public List<MapSendReplaceActionPointIds> idList_ = new List<MapSendReplaceActionPointIds>();
}

[System.Serializable]
public class MapSendStandbyRoomList {
    public bool isUpdate_ = true;
    public List<MapSendStandbyRoomPlayerData> playerList_ = new List<MapSendStandbyRoomPlayerData>();

    /// <summary>
    /// Linear scan of the roster in which a null list counts as empty, giving false; e.g. with ids
    /// 3 and 5, InRoom(5) is true and InRoom(4) is false.
    /// </summary>
    public bool InRoom(int playerId)
    {
        foreach (var player in playerList_.SelfOrEmpty()) {
            if (player.playerId_ == playerId) {
                return true;
            }
        }
        return false;
    }
}

[System.Serializable]
public class MapSendActionPointLocationList {
    [UnityEngine.SerializeField]
    ActionPointCacheData apCache_;
    [UnityEngine.SerializeField]
    string candidatePoints_;
    public MapSendActionPointLocationList(ActionPointCacheData cache, IEnumerable<Location> candidates)
    {
        apCache_ = cache;
        // BitConverterEx packs the locations into bytes, which are then Base64-encoded so the
        // whole set travels as one string field.
        candidatePoints_ = System.Convert.ToBase64String(BitConverterEx.GetBytes(candidates));
    }

    public ActionPointCacheData ApCache
    {
        get
        {
            return apCache_;
        }
    }
    public List<Location> Convert2Locations()
    {
        // Reverses the encoding and builds a new list on every call, so changing the result leaves
        // the stored string untouched.
        return BitConverterEx.LocationsFromBytes(System.Convert.FromBase64String(candidatePoints_)).ToList();
    }
}

[System.Serializable]
public class MapSendMonobitPlayerData {

    [UnityEngine.SerializeField]
    public int playerId_;
    [UnityEngine.SerializeField]
    public MapMonobitPlayerData data_;
    [UnityEngine.SerializeField]
    public int guideApUniqueId_;
    public MapSendMonobitPlayerData(int playerId, MapMonobitPlayerData data, int guideApUniqueId)
    {
        playerId_ = playerId;
        data_ = data;
        guideApUniqueId_ = guideApUniqueId;
    }

    /// <summary>
    /// The guide point id stays -1 when no MapGuideManager is valid;
    /// MapSendResoreData.CreateMapSendMonobitPlayerData repeats the same rule.
    /// </summary>
    public static MapSendMonobitPlayerData Create(int playerId, MapMonobitPlayerData data)
    {
        int guideApUniqueId = -1;
        if (SingletonBehaviour<MapGuideManager>.IsValid) {
            guideApUniqueId = SingletonBehaviour<MapGuideManager>.Instance.GetCurrentGuideApUniqueId(playerId);
        }
        return new MapSendMonobitPlayerData(playerId, data, guideApUniqueId);
    }
}

[System.Serializable]
public class MapSendResoreData {
    [SerializeField]
    QuestMissionRecordData missionRecord_;
    [SerializeField]
    QuestMissionHolder missions_;
    [SerializeField]
    MapMultiSendUnRecievedDropHistory unRecievedDropHistory_;
    [SerializeField]
    List<MapVariableCacheData> questVariables_ = new List<MapVariableCacheData>();
    [SerializeField]
    List<QuestItemCacheData> shopLimitNums_ = new List<QuestItemCacheData>();
    [SerializeField]
    List<MapSendItemData> mapItemList_ = new List<MapSendItemData>();
    /// <summary>
    /// The constructor replaces this four-slot default with an array holding exactly one entry per
    /// dictionary pair.
    /// </summary>
    [SerializeField]
    MapSendMonobitPlayerData[] players_ = new MapSendMonobitPlayerData[4];
    /// <summary>
    /// Captures a snapshot of MapBody's current game data. Mission record and missions are assigned
    /// as they are, and quest variables go through MapVariableCacheData.Create. For both shop
    /// limits and held items, only map items for which IsSyncMapItem holds are kept.
    /// </summary>
    public MapSendResoreData(Dictionary<int, MapMonobitPlayerData> players,
                             MapMultiSendUnRecievedDropHistory unRecievedDropHistory)
    {
        var data = MapBody.GetGameData();
        MissionRecord = data.MissionRecord;
        Missions = data.Missions;
        QuestVariables = MapVariableCacheData.Create(data.QuestVariable);
        // A shop limit key pairs an item type with an id; e.g. (MapItem, 12) with a count of 3
        // becomes Type MapItem, Id 12, Num 3 only when IsSyncMapItem(12) is true.
        foreach (var item in data.ShopLimitNums) {
            if (item.Key.First == ItemType.MapItem) {
                if (MapMultiController.IsSyncMapItem(item.Key.Second)) {
                    ShopLimitNums.Add(new QuestItemCacheData { Type = item.Key.First, Id = item.Key.Second, Num = item.Value });
                }
            }
        }
        foreach (var item in data.MapItems.Values) {
            if (MapMultiController.IsSyncMapItem(item.Id)) {
                MapItemList.Add(new MapSendItemData(){ itemType_ = (int)ItemType.MapItem, itemId_ = item.Id, itemNum_ = item.Num });
            }
        }
        Players = players.Select(p => CreateMapSendMonobitPlayerData(p.Key, p.Value)).ToArray();
        unRecievedDropHistory_ = unRecievedDropHistory;
    }

    public QuestMissionRecordData MissionRecord
    {
        get
        {
            return missionRecord_;
        }
        set
        {

            missionRecord_ = value;
        }
    }

    public QuestMissionHolder Missions
    {
        get
        {
            return missions_;
        }
        set
        {
            missions_ = value;
        }
    }
    public List<MapVariableCacheData> QuestVariables
    {
        get
        {
            return questVariables_;
        }
        set
        {
            questVariables_ = value;
        }
    }
    public List<QuestItemCacheData> ShopLimitNums
    {
        get
        {
            return shopLimitNums_;
        }
        set
        {
            shopLimitNums_ = value;
        }
    }
    public List<MapSendItemData> MapItemList
    {
        get
        {
            return mapItemList_;
        }
        set
        {
            mapItemList_ = value;
        }
    }
    public MapSendMonobitPlayerData[] Players
    {
        get
        {
            return players_;
        }
        set
        {
            players_ = value;
        }
    }

    /// <summary>
    /// The drop history has no setter, so only the constructor fills it.
    /// </summary>
    public MapMultiSendUnRecievedDropHistory UnRecievedDropHistory
    {
        get
        {
            return unRecievedDropHistory_;
        }
    }

    private MapSendMonobitPlayerData CreateMapSendMonobitPlayerData(int playerId, MapMonobitPlayerData data)
    {
        int guideApUniqueId = -1;
        if (SingletonBehaviour<MapGuideManager>.IsValid) {
            guideApUniqueId = SingletonBehaviour<MapGuideManager>.Instance.GetCurrentGuideApUniqueId(playerId);
        }
        return new MapSendMonobitPlayerData(playerId, data, guideApUniqueId);
    }
}

/// <summary>
/// ひとつの動的スポーンの結果
/// </summary>
[System.Serializable]
public class MapSendNewActionPointData {
    /// <summary>
    /// Flattens one action point into plain fields; latitude and longitude come from its initial
    /// location.
    /// </summary>
    public int uniqId_;
    public int masterDataId_;
    public double lat_;
    public double lon_;
    public int variableId_;
    public bool hideOutRader_;
    public MapSendNewActionPointData(MapActionPoint ap)
    {
        uniqId_ = ap.UniqueID;
        masterDataId_ = ap.MasterData.Id;
        lat_ = ap.InitLocation.latitude_;
        lon_ = ap.InitLocation.longitude_;
        variableId_ = ap.ActionData.Variable.UniqId;
        hideOutRader_ = ap.HideOnOutOfLader;
    }


}

/// <summary>
/// Rpc送信用の動的スポーンの結果
/// </summary>
public class MapSendDynamicSpawnActionPointData {

    public List<MapSendNewActionPointData> newApList_;
    public List<int> removedApUniqIdList_;
    /// <summary>
    /// Starts as null_, so IsValid stays false until a sender assigns a real identifier.
    /// </summary>
    public MapSendRpcDataIdentifier identifier_ = MapSendRpcDataIdentifier.null_;

    public MapSendDynamicSpawnActionPointData(List<MapActionPoint> created, List<MapActionPoint> removed)
    {
        // A null removed list is treated as empty, but a null created list makes Select throw
        // ArgumentNullException.
        removedApUniqIdList_ = removed.SelfOrEmpty().Select(x => x.ActionData.ActionPointUniqueId).ToList();

        newApList_ = created.Select(x => new MapSendNewActionPointData(x)).ToList();
    }

    /// <summary>
    /// Empties both lists but leaves identifier_ as it is.
    /// </summary>
    public void ClearContents()
    {
        newApList_.Clear();
        removedApUniqIdList_.Clear();
    }

    public static MapSendDynamicSpawnActionPointData Empty()
    {
        return new MapSendDynamicSpawnActionPointData(new List<MapActionPoint>(), new List<MapActionPoint>());
    }
}

[System.Serializable]
public struct MapSendRpcDataIdentifier {
    public int playerId_;
    public int sequenceNo_;

    /// <summary>
    /// The pair (-1, -1) marks that no identifier is set.
    /// </summary>
    public static readonly MapSendRpcDataIdentifier null_ = new MapSendRpcDataIdentifier(-1, -1);

    public MapSendRpcDataIdentifier(int playerId, int sequenceNo)
    {
        playerId_ = playerId;
        sequenceNo_ = sequenceNo;

    }

    public bool IsValid
    {
        get
        {
            // Any pair other than (-1, -1) counts as valid, including (-1, 0) and (0, -1).
            return this != MapSendRpcDataIdentifier.null_;
        }
    }

    public bool Equals(int playerId, int sequenceNo)
    {
        return playerId_ == playerId && sequenceNo_ == sequenceNo;
    }

    public static bool operator ==(MapSendRpcDataIdentifier lhs, MapSendRpcDataIdentifier rhs)
    {
        return
                lhs.playerId_.Equals(rhs.playerId_) &&
                lhs.sequenceNo_.Equals(rhs.sequenceNo_);
    }
    public static bool operator !=(MapSendRpcDataIdentifier lhs, MapSendRpcDataIdentifier rhs)
    {
        return !(lhs == rhs);
    }
    public override bool Equals(object obj)
    {
        if (obj is MapSendRpcDataIdentifier) {
            return this == (MapSendRpcDataIdentifier)obj;
        }
        return false;
    }

    /// <summary>
    /// XOR of the two ints. Equal identifiers hash equally, but distinct ones can collide, e.g. (1,
    /// 2) and (2, 1) both give 3.
    /// </summary>
    public override int GetHashCode()
    {
        return playerId_ ^ sequenceNo_;
    }


    public override string ToString()
    {
        return "player={0}, sequence={1}".Formats(playerId_,sequenceNo_);
    }
}
