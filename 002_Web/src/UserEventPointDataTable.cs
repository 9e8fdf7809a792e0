/*
 * Tracks points per event in a dictionary from event ID to point total. SetEventPoint is the
 * single write path: it ignores IDs rejected by UniqueMasterData.IsValidId and floors values at 0.
 * AddEventPoint and AddItemImpl both go through it. AddItem with a positive amount stores that
 * amount as the new total instead of adding it, negative amounts are ignored, and RemoveItem
 * throws.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// イベントp情報
/// </summary>
public class UserEventPointDataTable : UserItemDataTableBase
{
    /// <summary>
    /// Maps each event ID to its current points; events never set read as 0.
    /// </summary>
    private Dictionary<int, int> dict_;

    //-------------------------------------------------------------------------
    // コンストラクタ
    //-------------------------------------------------------------------------
    public UserEventPointDataTable(UserPossessionData possessions) : base(possessions) {
      dict_ = new Dictionary<int, int>();
    }


    //-------------------------------------------------------------------------
    // パブリックメソッド
    //-------------------------------------------------------------------------

    public int GetEventPoint(int eventId)
    {
        return GetStockNum(eventId);
    }

    public void SetEventPoint(int eventId, int eventPoint)
    {
        if (!UniqueMasterData.IsValidId(eventId))
        {
            return;
        }
        
        // Negative totals are floored, e.g. -20 is stored as 0.
        dict_[eventId] = Mathf.Max(0, eventPoint);
    }

    public void AddEventPoint(int eventId, int addPoint)
    {
        // Unknown events read as 0. A total of 30 plus -50 gives -20, which SetEventPoint stores
        // as 0.
        int point = GetEventPoint(eventId) + addPoint;
        SetEventPoint(eventId, point);
    }

    public override int GetStockNum(int id)
    {
        int value = 0;
        // Leaves value at 0 when the event has no entry.
        dict_.TryGetValue(id, out value);
        return value;
    }

    public override bool IsValidItem(int id)
    {
        return UniqueMasterData.IsValidId(id);
    }

    public override ItemData LoadItemData(int idOrAmount)
    {
        return EventPointItemData.Load(idOrAmount, 0);
    }

    protected override void ADD_WEB_REWARD_ITEM(RewardTableMasterData master, Web.Reward.How how, ref Web.Reward reward)
    {
        // Replaces any earlier event point entry on the reward, so only the last call's amount is
        // kept.
        reward.event_point = new Web.Reward.EventPoint() { got_event_point = master.itemNum_ };
    }

    public override bool RemoveItem(int id)
    {
        throw new ArgumentException("can not remove event point");
    }

    public override void Clear()
    {
        dict_.Clear();
    }

    protected override void AddItemImpl(int id, int num, object option)
    {
        // Overwrites the total: a stock of 30 followed by AddItem(id, 5) becomes 5, and AddItem
        // returns true because the stock changed.
        SetEventPoint(id, num);
    }

    protected override void SubItemImpl(int id, int num, object option)
    {
    }

    public void Init(Web.ResponseSaveDataDownload.EventPoint[] eventPoints)
    {
        // A null array leaves existing points untouched. The dictionary is never cleared here, so
        // events absent from the array keep their old values.
        if (eventPoints == null)
        {
            return;
        }

        foreach (var eventPoint in eventPoints)
        {
            SetEventPoint(eventPoint.event_id, eventPoint.event_point);
        }
    }
}
