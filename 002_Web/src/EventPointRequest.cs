/*
 * Bundles an event point reward with the quest, event, action point id and action point keycode
 * into one request object. Create fills it from an action point master record and the current map
 * cache. DEBUG_CREATE builds a request with only a chosen point and zero ids, and exists only in
 * TL_DEBUG builds.
 */
using System.Diagnostics;

public class EventPointRequest
{
    EventPointRequest(int questId, int eventId, ActionPointMasterData ap)
    {
        EventPoint        = ap.eventPointReward_;
        QuestID           = questId;
        EventID           = eventId;
        ActionPointID     = ap.Id;
        // The keycode is read from whatever MapBody.GetCache() holds when the request is built,
        // not when it is sent.
        ActionPointKeycode = MapCacheHolderEx.GetActionKeyCodeOrIntMax(MapBody.GetCache()); 
    }

    EventPointRequest(int point, int questId, int eventId, int actionPointId, int actionPointKeycode)
    {
        EventPoint = point;
        QuestID = questId;
        EventID = eventId;
        ActionPointID = actionPointId;
        ActionPointKeycode = actionPointKeycode;
    }

    public int EventPoint { get; set; }
    public int QuestID { get; set; }
    public int EventID { get; set; }
    public int ActionPointID { get; set; }
    public int ActionPointKeycode { get; set; }


    /// <summary>
    /// Because of Conditional, calls to this method, including the evaluation of their arguments,
    /// are compiled only when TL_DEBUG is defined. The result comes back through ref because a
    /// Conditional method must return void.
    /// </summary>
    [System.Diagnostics.Conditional("TL_DEBUG")]
    public static void DEBUG_CREATE(int point, ref EventPointRequest res)
    {
        res = new EventPointRequest(point, 0, 0, 0, 0);
    }

    public static EventPointRequest Create(int questId, int eventId, ActionPointMasterData ap)
    {
        // A missing master record yields null instead of a request, so callers must check the
        // result.
        if (ap == null)
        {
            return null;
        }

        return new EventPointRequest(questId, eventId, ap);
    }
}
