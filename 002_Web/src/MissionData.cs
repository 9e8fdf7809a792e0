/*
 * Combines a mission's master record with runtime progress: a state that only moves forward, a
 * current value, and a link to the replacement mission. The links form a singly linked chain. Load
 * builds the chain recursively through ReplaceMissionId and reuses instances already present in
 * the shared cache. Only the id, state and type fields are serialized. After deserialization,
 * Rebind reloads the master record by id and relinks the chain.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class MissionData
{
    [SerializeField]
    int missionId_;
    [SerializeField]
    MissionState state_;
    [SerializeField]
    MissionType type_;

    MissionData(
        MissionMasterData master,
        MissionType type,
        IDictionary<int, MissionData> cache)
    {
        MasterData = master;
        Type = type;

        // Recurses down the replacement chain before this instance is complete, so every successor
        // exists once construction returns.
        NextMission = Load(MasterData.ReplaceMissionId, Type, cache);
        missionId_ = MasterData.Id;
    }

    public MissionMasterData MasterData { get; private set; }
    public int Id { get { return MasterData.Id; } }
    public string Name { get { return MasterData.Name; } }

    public MissionData NextMission { get; private set; }

    public MissionState State
    {
        get { return state_; }
        set
        {
            // Enum values compare by their underlying numbers, so assigning a lower state is
            // ignored. ClearState and Init write the field directly to go backwards.
            if (state_ < value)
                state_ = value;
        }
    }

    public FreeMissionState YaorozuState { get { return IsAchieved ? FreeMissionState.Finished : FreeMissionState.Progress; } }

    /// <summary>
    /// Drops any unfinished progress so a later evaluation can raise it again. Achieved missions
    /// stay achieved.
    /// </summary>
    public void ClearState()
    { 
        if (State != MissionState.Achieved)
            state_ = MissionState.None;
    }

    public void Init(int initValue)
    {
        state_ = MissionState.None;
        CurrentValue = initValue;
        return;
    }

    public MissionType Type
    {
        get { return type_; }
        private set { type_ = value; }
    }

    public bool IsAchieved { get { return State == MissionState.Achieved; } }

    public int CurrentValue { get; set; }

    public IEnumerable<MissionData> GetChildrenWithSelf()
    {
        var ret = this;
        while(ret != null)
        {
            yield return ret;
            ret = ret.NextMission;
        }
    }

    /// <summary>
    /// MasterData is not a serialized field, so it is null after deserialization and is looked up
    /// again from the saved id.
    /// </summary>
    public void Rebind(IDictionary<int, MissionData> cache)
    {
        if (MasterData == null)
            MasterData = MissionMasterData.Load(missionId_);

        // Relinks only when a valid replacement id exists. Otherwise NextMission keeps its current
        // value, which is null after deserialization.
        if (UniqueMasterData.IsValidId(MasterData.ReplaceMissionId))
            NextMission = Load(MasterData.ReplaceMissionId, Type, cache);
    }

    public static MissionData Load(
        int id,
        MissionType type,
        IDictionary<int, MissionData> cache = null)
    {
        if (!UniqueMasterData.IsValidId(id))
            return null;

        // A cached instance is returned as it is, even if its type differs from the requested one.
        var retValue = cache.GetValueOrDefault(id);
        if (retValue == null)
        {
            var master = MissionMasterData.Load(id);
            if (master != null)
                retValue = new MissionData(master, type, cache);
        }

        return retValue;
    }
}
