/*
 * Counts quest progress for each MissionClearType in a serializable dictionary and keeps per-item
 * drop counts. Each named property reads or writes through Value. Types that IsAvailableForKey
 * rejects are never stored, and three of them are computed as sums instead. A write only takes
 * effect when it raises a counter, and each raise re-evaluates missions and saves the local cache.
 * IsMultiSyncRecord decides which counters accept other players' increments and which are copied
 * by OverwriteCopy.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;

[Serializable]
public class QuestMissionRecordData
{
    [Serializable]
    class MissionClearTypeRecord
        : SerializableCollections.SerializableDictionary<MissionClearType, int>
    { }

    [SerializeField]
    MissionClearTypeRecord record_ = new MissionClearTypeRecord();
    [SerializeField]
    List<MapItemCacheData> dropMapItemCounts_ = new List<MapItemCacheData>();

    public int OpenBoxCount
    {
        get { return Value(MissionClearType.TreasureBoxOpenCount); }
        set { Value(MissionClearType.TreasureBoxOpenCount, value); }
    }
    public int MiningCount
    {
        get { return Value(MissionClearType.MiningCount); }
        set { Value(MissionClearType.MiningCount, value); }
    }
    public int InsectCatchCount
    {
        get { return Value(MissionClearType.InsectCatchCount); }
        set { Value(MissionClearType.InsectCatchCount, value); }
    }
    public int FishingCount
    {
        get { return Value(MissionClearType.FishingCount); }
        set { Value(MissionClearType.FishingCount, value); }
    }
    public int HoleDigCount
    {
        get { return Value(MissionClearType.HoleDigCount); }
        set { Value(MissionClearType.HoleDigCount, value); }
    }

    /// <summary>
    /// Derived on every read and not stored. The GatheringCount type is rejected for storage, so
    /// GetRecordValue routes it here.
    /// </summary>
    public int GatheringCount { get { return MiningCount + InsectCatchCount + FishingCount + HoleDigCount; } }
    public int ShoppingCount
    {
        get { return Value(MissionClearType.BuyCount); }
        set { Value(MissionClearType.BuyCount, value); }
    }
    public int SleepCount
    {
        get { return Value(MissionClearType.SleepCount); }
        set { Value(MissionClearType.SleepCount, value); }
    }
    public int DropZennyCount
    {
        get { return Value(MissionClearType.Zenny); }
        set { Value(MissionClearType.Zenny, value); }
    }
    public int DropMaterialCount
    {
        get { return Value(MissionClearType.MaterialCount); }
        set { Value(MissionClearType.MaterialCount, value); }
    }

    public int BattleWinNum
    {
        get { return Value(MissionClearType.BattleWinCount); }
        set { Value(MissionClearType.BattleWinCount, value); }
    }

    public int MultiOpenBoxCount
    {
        get { return Value(MissionClearType.MultiTreasureBoxOpenCount); }
        set { Value(MissionClearType.MultiTreasureBoxOpenCount, value); }
    }

    public int MultiBattleWinNum
    {
        get { return Value(MissionClearType.MultiBattleWinCount); }
        set { Value(MissionClearType.MultiBattleWinCount, value); }
    }

    public int AllOpenBoxNum { get { return OpenBoxCount + MultiOpenBoxCount; } }

    public int AllWinNum { get { return BattleWinNum + MultiBattleWinNum; } }

    public List<MapItemCacheData> DropMapItemCounts
    {
        get { return dropMapItemCounts_; }
    }

    /// <summary>
    /// Stored types are read directly and the three aggregate types are summed. Other unstored
    /// types, such as MoveDistance, return -1.
    /// </summary>
    public int GetRecordValue(MissionClearType type)
    {
        if (IsAvailableForKey(type))
            return Value(type);

        switch(type)
        {
            case MissionClearType.AllBattleWinCount:
                return AllWinNum;
            case MissionClearType.AllTreasureBoxOpenCount:
                return AllOpenBoxNum;
            case MissionClearType.GatheringCount:
                return GatheringCount;
        }

        return -1;
    }

    /// <summary>
    /// Because of the Conditional attribute, calls to this method are compiled out unless the
    /// TL_DEBUG symbol is defined.
    /// </summary>
    [Conditional("TL_DEBUG")]
    public void SET_VALUE(MissionClearType type, int num)
    {
        Value(type, num);
    }

    public void AddRecordValue(MissionClearType type, int num, bool isMine = true)
    {
        // Another player's increment (isMine false) counts only for sync types. Zenny and
        // MaterialCount count only the player's own gains.
        if (isMine || IsMultiSyncRecord(type))
            Value(type, Value(type) + num);
    }

    public void SetRecordValueFromHost(MissionClearType type, int num)
    {
        if (!IsAvailableForKey(type))
            return;

        // Writes directly, skipping the raise-only check, the mission update and the save. A host
        // value can therefore lower a counter.
        record_[type] = num;
    }

    public void AddMapItemCount(int id, int num)
    {
        var mapItem = MapItemMasterData.Load(id);
        if (mapItem == null)
            return;

        // Keeps one entry per item id. Later drops of the same id are added to that entry.
        var cachedItem = dropMapItemCounts_.FirstOrDefault(cacheItem => cacheItem.ItemId == id);
        if (cachedItem == null)
            dropMapItemCounts_.Add(new MapItemCacheData(id, mapItem.Type, num));
        else
            cachedItem.AddItenNum(mapItem.Type, num);
    }

    public void OverwriteCopy(QuestMissionRecordData data)
    {
        // Goes through Value, so only values larger than the local ones take effect. The item list
        // is then replaced by the source's list object itself.
        foreach(var i in data.record_.Where(i => IsMultiSyncRecord(i.Key)))
            Value(i.Key, i.Value);
        dropMapItemCounts_ = data.dropMapItemCounts_;
    }

    int Value(MissionClearType type)
    {
        // Unstored types read as 0. A stored type without an entry reads as the dictionary
        // default.
        if (!IsAvailableForKey(type))
            return 0;
        return record_.GetValueOrDefault(type);
    }

    void Value(MissionClearType type, int value)
    {
        if (!IsAvailableForKey(type))
            return;

        var current = Value(type);
        // Equal or lower values are ignored. With a current value of 5, writing 3 or 5 changes
        // nothing, while writing 6 stores it and triggers an update.
        if (value <= current)
            return;

        record_[type] = value;
        UpdateMission();
    }

    static void UpdateMission()
    {
        // Re-evaluates missions for the current game data, then saves the local cache.
        MapBody.GetGameData().N(g => g.UpdateMission(true));
        SingletonBehaviour<MapBody>.Instance.Cache.LocalSave();
    }

    public static bool IsMultiSyncRecord(MissionClearType type)
    {
        // Zenny and MaterialCount are never synced. Every other type is synced exactly when it is
        // stored.
        switch(type)
        {
            case MissionClearType.Zenny:
            case MissionClearType.MaterialCount:
                return false;
            default:
                return IsAvailableForKey(type);
        }
    }

    public static bool IsAvailableForKey(MissionClearType type)
    {
        switch (type)
        {
            case MissionClearType.PurifyPoint:
            case MissionClearType.QuestVariable:
            case MissionClearType.MapItemCount:
            case MissionClearType.MoveDistance:
            case MissionClearType.AllTreasureBoxOpenCount:
            case MissionClearType.AllBattleWinCount:
            case MissionClearType.MainMissionCount:
            case MissionClearType.GatheringCount:
                return false;
            default:
                return true;
        }
    }
}
