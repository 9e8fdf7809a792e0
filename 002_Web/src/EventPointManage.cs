/*
 * Queues event point requests and sends them to the server one at a time from Update, each in a
 * coroutine that first waits for map actions to finish. When a response carries event point data,
 * the points are added to the user's event point table and subscribers get the new total, the
 * points gained and the bonus coefficient. A response without that data re-queues the request
 * unless its result code is one of two listed values. The queue is created in Start, so Enqueue
 * and Empty need Start to have run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

public class EventPointManage : SingletonBehaviour<EventPointManage>
{
    public struct EventPointNotif
    {
        public readonly int totalPoint_;
        public readonly int getPoint_;
        public readonly float bonusCoef_;

        public EventPointNotif(int totalPoint, int getPoint, float bonusCoef)
        {
            totalPoint_ = totalPoint;
            getPoint_ = getPoint;
            // Only the part of the coefficient above 1 is kept, clamped at zero: 1.5 becomes 0.5,
            // and 0.8 becomes 0.
            bonusCoef_ = Mathf.Max(bonusCoef - 1f, 0);
        }
    }

    private Subject<EventPointNotif> onGetEventPointSubject_ = new Subject<EventPointNotif>();
    private Queue<EventPointRequest> eventPointQueue_;
    private IEnumerator coroutine_;
    
    private Queue<EventPointRequest> EventPointQueue
    {
        get { return eventPointQueue_; }
    }

    public bool Empty()
    {
        return (EventPointQueue.Count == 0);
    }

    public System.IObservable<EventPointNotif> OnGetEventPointAsObservable()
    {
        return onGetEventPointSubject_.AsObservable();
    }

    public void Enqueue(EventPointRequest req)
    {
        // Requests worth zero points are dropped here, so they never reach the server.
        if (req == null || req.EventPoint == 0) { return; }
        EventPointQueue.Enqueue(req);
    }

    private void Start()
    {
        eventPointQueue_ = new Queue<EventPointRequest>();
    }

    private void Update()
    {
        // At most one request is in flight; the completion callback clears coroutine_, and only
        // then can a later Update dequeue the next one.
        if (Empty() || coroutine_ != null) { return; }
        if (coroutine_ == null)
        {
            coroutine_ = WaitForRequest(EventPointQueue.Dequeue());
            this.StartCoroutine(coroutine_, () =>
            {
                coroutine_ = null;
            });
        }
    }

    private IEnumerator WaitForRequest(EventPointRequest req)
    {
        // Holds the request back while a map action is running, so the web call never overlaps an
        // action.
        yield return new WaitWhile(() => MapActionExecuter.UnderActing);
        var request = new Web.RequestQuestEventPoint()
        {
            quest_id = req.QuestID,
            action_point_id = req.ActionPointID,
            action_point_keycode = req.ActionPointKeycode
        };

        QuestWebOperator<Web.ResponseQuestEventPoint> op = null;
        yield return SingletonBehaviour<MapBody>.Instance.ActionWebRequester.RequestEventPoint(req.ActionPointID, request, x => op = x);
        // No operator means there is nothing to read, so the request ends here without being
        // re-queued.
        if (op == null) { yield break; }
        var response = op.Success;
        // The debug hook receives the response by ref and may replace it before it is checked.
        MapDebugEventPoint.GET_RESPONSE(req.EventPoint, ref response);

        if (response != null && response.event_point != null)
        {
            AddEventPoint(req.EventID, response.event_point.got_event_point, response.event_point.special_effect_coefficient);
        }
        else if (op.Rescode != 10710101 && op.Rescode != 10710102)
        {
            // The failed request goes to the back of the queue and is retried after any requests
            // already waiting; the two result codes above end it with no retry.
            Enqueue(req);
        }
    }

    /// <summary>
    /// Adds the points first and then reads the total back from the table, so the notification
    /// carries the total after the addition.
    /// </summary>
    public void AddEventPoint(int eventId, int gotPoint, float coefficient)
    {
        var dataTable = LoadUserData.User.EventPointList;
        dataTable.AddEventPoint(eventId, gotPoint);
        onGetEventPointSubject_.OnNext(new EventPointNotif(dataTable.GetEventPoint(eventId), gotPoint, coefficient));
    }
}
