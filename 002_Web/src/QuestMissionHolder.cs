/*
 * Keeps every mission of a quest in one id-keyed table and tracks which ones are active: an array
 * of main ids, one clear-mission id, and free missions keyed by string. The constructor loads the
 * master's missions with their replacement chains. Reload relinks them after deserialization and
 * adds any chain members missing from the table. UpdateMissionState resets unachieved states, then
 * repeats passes over main, free and clear missions until none reports a change. Between passes
 * the judge may swap a mission for its successor, and the new id is written back. The achieved
 * missions are passed to telemetry and to the map action queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class QuestMissionHolder
{
    /// <summary>
    /// A serializable dictionary type, so the table is stored through Unity serialization along
    /// with the other fields.
    /// </summary>
    [Serializable]
    class MissionTable : SerializableCollections.SerializableDictionary<int, MissionData> { }

    [Serializable]
    public class FreeMissionRecord : SerializableCollections.SerializableDictionary<string, int> { }

    [SerializeField]
    MissionTable allMissions_ = new MissionTable();
    [SerializeField]
    int currentClearMissionid_;
    [SerializeField]
    int[] currentMainMissionIds_ = new int[0];
    [SerializeField]
    FreeMissionRecord currentFreeMissionIds_ = new FreeMissionRecord();

    public QuestMissionHolder(QuestMasterData master)
    {
        LoadMissions(master.mainMissions_, MissionType.Main);
        LoadMissions(master.yaorozuMissions_, MissionType.Free);

        if (UniqueMasterData.IsValidId(master.needMissionIdToClear_))
            LoadMission(master.needMissionIdToClear_, MissionType.Clear);
        // At first every main mission of the master is active. SetPickedMainMissions and
        // PickupMapMultiMissions narrow this list later.
        currentMainMissionIds_ = master.mainMissions_.ToArray();
        currentClearMissionid_ = master.needMissionIdToClear_;
    }

    MissionTable AllMissions { get { return allMissions_; } }

    public int[] CurrentMainMissionIds { get { return currentMainMissionIds_; } set { currentMainMissionIds_ = value; } }
#pragma warning disable 108
    public FreeMissionRecord CurrentFreeMissionIds { get { return currentFreeMissionIds_; } set { currentFreeMissionIds_ = value; } }
#pragma warning restore 108
    int CurrentClearMissionId { get { return currentClearMissionid_; } set { currentClearMissionid_ = value; } }

    public IEnumerable<MissionData> GetCurrentAllMissions()
    {
        // Yields the clear mission first (zero or one item), then main, then free missions. Ids
        // without a table entry are dropped.
        return new[]
        {
            CurrentClearMission.N(Enumerable.Empty<MissionData>(), IEnumerableEx.AsEnumerable),
            CurrentMainMissions,
            CurrentFreeMissions
        }.SelectMany(x => x);
    }

    public IEnumerable<MissionData> CurrentMainMissions { get { return GetMissionDatas(CurrentMainMissionIds); } }
    public IEnumerable<MissionData> CurrentFreeMissions { get { return GetMissionDatas(currentFreeMissionIds_.Values); } }
    public MissionData CurrentClearMission { get { return GetMissionOrDefault(currentClearMissionid_); } }

    public IEnumerable<MissionData> GetAllMissions()
    {
        return AllMissions.Values;
    }

    IEnumerable<MissionData> GetMissionDatas(IEnumerable<int> ids)
    {
        return ids.SelfOrEmpty().Select(x => GetMissionOrDefault(x)).Where(x => x != null);
    }

    public MissionData GetMissionOrDefault(int id)
    {
        if (!UniqueMasterData.IsValidId(id))
            return null;

        return AllMissions.GetValueOrDefault(id);
    }

    public bool IsMissionClear(int missionId)
    {
        return GetMissionOrDefault(missionId).N(m => m.IsAchieved);
    }

    public QuestMissionHolder Reload()
    {
        // Relinking can create instances for successor ids that are not yet in the table, because
        // Load builds new objects for ids the cache lacks.
        foreach (var mission in AllMissions.Values)
            mission.Rebind(AllMissions);

        var restoreMissions =
            AllMissions.Values
                .SelectMany(x => x.GetChildrenWithSelf())
                .Where(x => !AllMissions.ContainsKey(x.Id));
        // ToHashSet removes only repeated references. Two separate instances with the same id can
        // both reach this loop, so ContainsKey is checked again before each Add.
        foreach(var mission in restoreMissions.ToHashSet())
        {
            if (!AllMissions.ContainsKey(mission.Id))
                AllMissions.Add(mission.Id, mission);
        }

        return this;
    }

    void LoadMissions(IEnumerable<int> ids, MissionType type)
    {
        foreach (var id in ids.SelfOrEmpty())
            LoadMission(id, type);
    }

    void LoadMission(int id, MissionType type)
    {
        var mission = MissionData.Load(id, type, AllMissions);
        Register2Table(mission);
    }

    void Register2Table(MissionData mission)
    {
        if (mission == null)
            return;

        // Registers the whole chain. An id already in the table keeps its existing instance.
        foreach (var m in mission.GetChildrenWithSelf())
        {
            if (AllMissions.ContainsKey(m.Id))
                continue;

            AllMissions.Add(m.Id, m);
        }
    }

    public bool IsAchievedMainMissionAtIndex(int index)
    {
        // The index is not range-checked. It must be within the current main id array.
        var missionId = CurrentMainMissionIds[index];
        return GetMissionOrDefault(missionId).N(m => m.IsAchieved);
    }

    /// <summary>
    /// メインミッションの選定を更新する
    /// </summary>
    public void SetPickedMainMissions(int[] pickedMissionIds)
    {
        CurrentMainMissionIds = pickedMissionIds ?? new int[0];
    }

    public int MainMissionNum { get { return CurrentMainMissionIds.LengthOrDefault(); } }

    public IEnumerable<MissionData> GetRejectedMainMissions(QuestMasterData master)
    {
        foreach (var missionData in master.mainMissions_
                 .Where(x => !CurrentMainMissionIds.Contains(x))
                 .Select(x => GetMissionOrDefault(x)))
        {
            if (missionData != null)
                yield return missionData;
        }
    }

    public int[] PickupMapMultiMissions(int num)
    {
        // Orders indices by random Guids and keeps up to num*num of them. For example, num 3 with
        // 12 active ids keeps 9 in random order, and with 5 active ids keeps all 5 shuffled. The
        // result replaces the active main list.
        var ret = Enumerable.Range(0, CurrentMainMissionIds.Length)
            .OrderBy(_ => Guid.NewGuid())
            .Take(num*num)
            .Select(index => CurrentMainMissionIds[index])
            .ToArray();
        CurrentMainMissionIds = ret;
        return CurrentMainMissionIds;
    }

    public int GetFreeMissionId(string key)
    {
        // A key with no free mission yields -1.
        return CurrentFreeMissionIds.GetValueOrSeed(key, -1);
    }

    public FreeMissionState GetFreeMissionState(string key)
    {
        var freeMissionId = GetFreeMissionId(key);
        if (!UniqueMasterData.IsValidId(freeMissionId))
            return FreeMissionState.NoMission;

        // Reports NoMission when no mission can be loaded. Otherwise it reports Finished or
        // Progress from the mission's achieved flag.
        return GetOrNewFreeMission(freeMissionId).N(FreeMissionState.NoMission, x => x.YaorozuState);
    }

    void LoadFreeMissions(IEnumerable<int> missionId)
    {
        var missions = missionId.Where(x => !AllMissions.ContainsKey(x));
        foreach(var mission in missions)
            LoadMission(mission, MissionType.Free);
    }

    MissionData GetOrNewFreeMission(int missionId)
    {
        if (!UniqueMasterData.IsValidId(missionId))
            return null;

        if (!AllMissions.ContainsKey(missionId))
            LoadMission(missionId, MissionType.Free);

        return GetMissionOrDefault(missionId);
    }

    public MissionData SetFreeMission(string key, int id, int initValue)
    {
        if(key.IsNullOrEmpty() || !UniqueMasterData.IsValidId(id))
            return null;

        // An occupied key is never overwritten. CancelFreeMission must free it first.
        if(CurrentFreeMissionIds.ContainsKey(key))
            return null;

        var mission = GetOrNewFreeMission(id);
        if(mission == null)
            return null;

        // Checked before the key is added. A mission already active as main, clear or free mission
        // keeps its progress; otherwise its state and value are reset.
        if(!GetCurrentAllMissions().Any(x => x.Id == id))
            mission.Init(initValue);

        CurrentFreeMissionIds.Add(key, id);
        return mission;
    }

    public List<int> ReplaceFreeMissions(FreeMissionRecord freeMissions)
    {
        // Loads missing missions first, so the new record's ids resolve in the table once it
        // replaces the current one.
        LoadFreeMissions(freeMissions.Values);
        if(CurrentFreeMissionIds == null)
        {
            CurrentFreeMissionIds = freeMissions;
            return CurrentFreeMissionIds.Values.ToList();
        }

        // Reports ids whose key held a different id before. Keys that were removed are not
        // reported.
        var ids = freeMissions
                    .Where(f => CurrentFreeMissionIds.GetValueOrDefault(f.Key) != f.Value)
                    .Select(f => f.Value)
                    .ToList();
        CurrentFreeMissionIds = freeMissions;
        return ids;
    }

    public MissionData CancelFreeMission(string key)
    {
        if (!CurrentFreeMissionIds.ContainsKey(key))
            return null;

        var id = CurrentFreeMissionIds[key];
        // Only the key assignment is removed. The mission stays in the table with its state.
        CurrentFreeMissionIds.Remove(key);

        return GetOrNewFreeMission(id);
    }

    public List<MissionData> UpdateMissionState(QuestGameData game)
    {
        // Resets unachieved missions so this evaluation recomputes their states from scratch.
        foreach (var missionData in GetCurrentAllMissions())
            missionData.ClearState();

        var list = new List<MissionData>();

        // Loops because a replacement found in one pass may be achievable in the next. It stops
        // after a full pass with no change.
        while (true)
        {
            var isChanged = false;
            isChanged |= CheckMainMissionState(game, list);
            isChanged |= CheckFreeMissionState(game, list);
            isChanged |= CheckClearMissionState(game, list);
            if (!isChanged)
                break;
        }

        Telemetry.MissionAchieveRecord.Send(list);

        MapActionExecuter.EnqueueMissionActionOrSkip(list);

        return list;
    }

    bool CheckFreeMissionState(QuestGameData game, List<MissionData> achieved = null)
    {
        bool isChanged = false;
        // Changes are collected and applied after the loop, because writing to a dictionary while
        // enumerating it throws.
        var changeKeys = new List<KeyValuePair<string, int>>();
        foreach(var freeMission in CurrentFreeMissionIds)
        {
            var missionData = GetOrNewFreeMission(freeMission.Value);
            if (missionData == null)
                continue;
            // The judge may replace missionData through ref with another mission, such as the
            // chain successor. That new id is then stored under the key.
            isChanged |= MissionAchieveJudge.CheckMissionChange(game, ref missionData, achieved);

            if(missionData.Id != freeMission.Value)
                changeKeys.Add(new KeyValuePair<string, int>(freeMission.Key, missionData.Id));
        }

        foreach (var change in changeKeys)
            CurrentFreeMissionIds[change.Key] = change.Value;

        return isChanged;
    }

    bool CheckMainMissionState(QuestGameData game, List<MissionData> achieved)
    {
        bool isChanged = false;
        foreach (var index in Enumerable.Range(0, CurrentMainMissionIds.LengthOrDefault()))
        {
            var missionId = CurrentMainMissionIds[index];
            isChanged |= CheckMissionState(game, ref missionId, achieved);
            // Writes back the id of whatever mission the judge left in place.
            CurrentMainMissionIds[index] = missionId;
        }

        return isChanged;
    }

    bool CheckClearMissionState(QuestGameData game, List<MissionData> achieved)
    {
        var missionId = CurrentClearMissionId;
        var isChanged = CheckMissionState(game, ref missionId, achieved);
        CurrentClearMissionId = missionId;

        return isChanged;
    }

    bool CheckMissionState(QuestGameData game, ref int missionId, List<MissionData> achieved)
    {
        if (!UniqueMasterData.IsValidId(missionId))
            return false;

        // Requires the id to be in the table. The indexer is used directly, without a lookup
        // fallback.
        var missionData = AllMissions[missionId];
        bool isChanged = MissionAchieveJudge.CheckMissionChange(game, ref missionData, achieved);
        missionId = missionData.N(x => x.Id);

        return isChanged;
    }
}
