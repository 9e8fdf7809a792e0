/*
 * Singleton holding event bonus master rows grouped by eventId_ into EventBonusMasterList objects.
 * Load rebuilds the whole table from the EventBonus resource, creating a list the first time an
 * event id appears and appending later rows to it. GetDoubleDropPercent then adds up the
 * double-drop percentages of several active events for one aragamiId.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using BonusTable = System.Collections.Generic.Dictionary<int, EventBonusMasterList>;

public class EventBonusBundle : Singleton<EventBonusBundle>
{
    private BonusTable dict_ = new BonusTable();

    public BonusTable.KeyCollection Keys
    {
        get
        {
            return dict_.Keys;
        }
    }

    public BonusTable.ValueCollection Values
    {
        get
        {
            return dict_.Values;
        }
    }

    public EventBonusBundle()
    {
        Load();
    }

    public void Load()
    {
        // A new dictionary replaces the old one, so calling Load again drops the earlier groups
        // instead of appending to them.
        dict_ = new BonusTable();
        EventBonusMasterDataBundle bundle = ResourceLoader.Load<EventBonusMasterDataBundle>("EventBonus", ResourceLoader.DataFolder.EventBonus);
        //eventIdをグループキーにして詰める
        foreach (EventBonusMasterData masterData in bundle.values_)
        {
            EventBonusMasterList list = null;
            if (!dict_.TryGetValue(masterData.eventId_, out list))
            {
                list = new EventBonusMasterList();
                dict_[masterData.eventId_] = list;
            }

            // EventBonusMasterList.Add sorts each row into its valid or invalid list by the user's
            // YaorozuList at this moment.
            list.Add(masterData);
        }
    }

    public EventBonusMasterList GetMasterList(int eventId)
    {
        // Returns null for an event id that has no rows.
        return dict_.GetValueOrDefault(eventId);
    }

    /// <summary>
    /// 二倍ドロップ確率を取得する
    /// </summary>
    public int GetDoubleDropPercent(string aragamiId, params int[] activeEventIds)
    {
        // Event ids without rows are skipped. Example: events 1 and 2 giving 10 and 5 for the id,
        // plus an unknown event 3, sum to 15.
        return activeEventIds
            .SelfOrEmpty()
            .Select(id => { return GetMasterList(id); })
            .Where(m => m != null)
            .Sum(m => m.GetDoubleDropPercent(aragamiId));
    }
}
