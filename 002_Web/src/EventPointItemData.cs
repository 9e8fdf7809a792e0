/*
 * Represents an amount of event points for one event as an ItemData with fixed name and
 * description text and no rarity. Load passes both values straight through to the constructor.
 */
using UnityEngine;


public class EventPointItemData : ItemData
{
    private int eventID_;
    private EventPointItemData(int master, int eventid)
    {
        // Load's amount arrives here as the first argument, so Point starts at that amount and
        // stays settable afterwards.
        Point = master;
        eventID_ = eventid;
    }

    /// <summary>
    /// 現在のイベントポイント
    /// </summary>
    public int Point { get; set; }
    /// <summary>
    /// イベントID
    /// </summary>
    public int EventID { get { return eventID_; } }

    public override string Name
    {
        get { return "イベントポイント"; }
    }
    public override string Description
    {
        get { return "イベントポイント"; }
    }
    public override RarityValue.Type Rarity
    {
        get { return RarityValue.Type.None; }
    }

    public static EventPointItemData Load(int amount, int eventid)
    {
        return new EventPointItemData(amount, eventid);
    }

}
