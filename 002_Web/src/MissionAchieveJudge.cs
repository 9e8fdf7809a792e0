/*
 * Decides a mission's progress state from the current game data. CheckState gets the current
 * amount from GetAmountOf and compares it to the clear threshold. If the threshold is not met,
 * CheckUpdateAmount judges whether the progress is worth reporting. CheckMissionChange walks the
 * NextMission chain, refreshing CurrentValue and State on each mission and stopping at the first
 * unachieved one. It then swaps the caller's reference to the last mission visited.
 */
#pragma warning disable 0612
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class MissionAchieveJudge
{
    /// <summary>
    /// Achieved takes precedence over Updated; a null mission yields None.
    /// </summary>
    public static MissionState CheckState(MissionData mission, QuestGameData gameData)
    {
        if (mission == null)
            return MissionState.None;

        var master = mission.MasterData;
        int amount = MissionAchieveJudge.GetAmountOf(master, gameData);
        int threshold = master.ClearConditionThreshold;
        bool isAchieved = amount >= threshold;
        if (isAchieved)
            return MissionState.Achieved;

        bool isUpdated = MissionAchieveJudge.CheckUpdateAmount(mission, amount);
        if (isUpdated)
            return MissionState.Updated;

        return MissionState.None;
    }

    /// <summary>
    /// The listed clear types read game data directly; every other type falls through to the record
    /// lookup.
    /// </summary>
    public static int GetAmountOf(MissionMasterData master, QuestGameData gameData)
    {
        //ミッションに関わる達成情報を受け取る
        QuestMissionRecordData questMissionRecordData = gameData.MissionRecord;

        //新しいミッションタイプが出来たら、遡ってみていく
        switch (master.ClearType)
        {
            //メインミッションは連鎖しているので、達成済みフラグの数で判別
            case MissionClearType.MainMissionCount:
                return gameData.Missions.CurrentMainMissions.Count(x => x.IsAchieved);

            case MissionClearType.MapItemCount:
                {
                    int itemId = master.ClearVariableIdInt;
                    MapItemCacheData itemCacheData = questMissionRecordData.DropMapItemCounts.FirstOrDefault(i => i.ItemId == itemId);
                    // Returns 0 when the item was never dropped.
                    return itemCacheData != null ? itemCacheData.ItemNum : 0;
                }

            case MissionClearType.MoveDistance:
                return (int)gameData.MoveMeter;

            case MissionClearType.PurifyPoint:
                return (int)gameData.PurifyPoint;

            case MissionClearType.QuestVariable:
                return gameData.QuestVariable.GetValueOrDefault(master.ClearVariableIdStr);
        }

        return questMissionRecordData.GetRecordValue(master.ClearType);
    }

    /// <summary>
    /// Counter types report any rise over CurrentValue. Distance and purify types report only when
    /// crossing a 25% step of the threshold. With threshold 1000, going from 240 to 260 crosses
    /// from step 0 to step 1 and returns true, while going from 260 to 490 stays in step 1 and
    /// returns false. Unlisted types return false.
    /// </summary>
    public static bool CheckUpdateAmount(MissionData mission, int amount)
    {
        var master = mission.MasterData;
        switch (master.ClearType)
        {
            case MissionClearType.MainMissionCount:
            case MissionClearType.BattleWinCount:
            case MissionClearType.TreasureBoxOpenCount:
            case MissionClearType.GatheringCount:
            case MissionClearType.MiningCount:
            case MissionClearType.FishingCount:
            case MissionClearType.InsectCatchCount:
            case MissionClearType.HoleDigCount:
            case MissionClearType.BuyCount:
            case MissionClearType.SleepCount:
			case MissionClearType.MultiBattleWinCount:
                case MissionClearType.AllBattleWinCount:
            case MissionClearType.Zenny:
            case MissionClearType.QuestVariable:
            case MissionClearType.MapItemCount:
            case MissionClearType.MaterialCount:
            case MissionClearType.MultiTreasureBoxOpenCount:
            case MissionClearType.AllTreasureBoxOpenCount:
                return amount > mission.CurrentValue;

                //割合に直してからの判定にしていく
            case MissionClearType.PurifyPoint:
            case MissionClearType.MoveDistance:
                {
                    var interval = 25;
                    var oldp = Mathf.FloorToInt((float)mission.CurrentValue / (float)master.ClearConditionThreshold * 100);
                    var newp = Mathf.FloorToInt((float)amount / (float)master.ClearConditionThreshold * 100);
                    return (newp / interval) > (oldp / interval);
                }
        }
        return false;
    }

    /// <summary>
    /// Returns false when there is no mission, when an achieved mission has no successor, or when
    /// the first mission is still unachieved. Otherwise achieved missions are appended to
    /// achievedMissions if given, and data becomes the first unachieved mission or the chain's
    /// final one.
    /// </summary>
    public static bool CheckMissionChange(QuestGameData game, ref MissionData data, List<MissionData> achievedMissions)
    {
        // An achieved mission with a successor falls through so the chain advances.
        if (data == null || data.IsAchieved)
        {
            bool lastDone = data == null || data.NextMission == null;
            if (lastDone)
                return false;
        }

        MissionData lastMission = null;
        for (var m = data; m != null; m = m.NextMission)
        {
            lastMission = m;
            lastMission.CurrentValue = MissionAchieveJudge.GetAmountOf(lastMission.MasterData, game);
            lastMission.State = MissionAchieveJudge.CheckState(lastMission, game);
            if (!lastMission.IsAchieved)
                break;
            if (achievedMissions != null)
                achievedMissions.Add(lastMission);
        }

        if (data == lastMission && !lastMission.IsAchieved)
            return false;

        // The highlight gets null when the whole chain is achieved.
        ActionPointManager.Instance.SetShowMissionHighlight(data, lastMission.IsAchieved ? null : lastMission, null);
        // An unachieved last mission is marked Replaced; an achieved one keeps Achieved.
        if (lastMission.State != MissionState.Achieved)
            lastMission.State = MissionState.Replaced;

        data = lastMission;
        return true;
    }
}
