/*
 * Central queue that plays map notifications, both mission and multiplayer, one at a time. Static
 * entry points wrap data in NotifInfo and Enqueue it on the singleton. Check picks the entry with
 * the lowest sort order and starts a coroutine whose completion callback clears routine_ and calls
 * Check again, chaining through the queue. Playback waits while an action is executing or while
 * any SuspendRequest is undisposed. A per-frame observer calls Check whenever readiness turns
 * true.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

class NotifInfo
{
    public readonly NotifType type_;
    public readonly MapMissionNotification.NotifMissionInfo missionInfo_;
    public readonly MapMultiNotification.NotifMultiInfo multiInfo_;
    public NotifInfo(MapMissionNotification.NotifMissionInfo mission)
    {
        type_ = NotifType.Mission;
        missionInfo_ = mission;
    }

    public NotifInfo(MapMultiNotification.NotifMultiInfo multiInfo)
    {
        type_ = NotifType.Multi;
        multiInfo_ = multiInfo;
    }

    /// <summary>
    /// Achieved and Replaced missions get 0 and everything else gets 1, so those missions are
    /// played ahead of older entries.
    /// </summary>
    public int GetSortOrder()
    {
        if(type_ == NotifType.Mission && missionInfo_ != null)
        {
            if(missionInfo_.state_ == MissionState.Achieved || missionInfo_.state_ == MissionState.Replaced) return 0;
        }
        return 1;
    }

    /// <summary>
    /// Orders are only 0 or 1, so the result is -1, 0 or 1.
    /// </summary>
    public static int Compare(NotifInfo a, NotifInfo b)
    {
        return a.GetSortOrder() - b.GetSortOrder();
    }
}

public class MapNotification : SingletonBehaviour<MapNotification>
{
    ComponentInstantiator<MapMissionNotification> mission_ = new ComponentInstantiator<MapMissionNotification>("Mission/MapMissionCurrentList", ResourceLoader.DataFolder.MapUI, false, true);
    ComponentInstantiator<MapMultiNotification> multi_ = new ComponentInstantiator<MapMultiNotification>("Mission/MapMultiNoticeCurrentList", ResourceLoader.DataFolder.MapUI, false, true);

    MapMissionNotification MissionNotificate { get { return mission_.I(transform); } }
    MapMultiNotification MultiNotificate { get { return multi_.I(transform); } }

    List<NotifInfo> queue_ = new List<NotifInfo>();
    IEnumerator routine_;

    int SuspentRequestCount
    {
        get;
        set;
    }

    /// <summary>
    /// Meant for a using block: construction adds one suspend request and Dispose removes one, so
    /// each instance must be disposed exactly once to keep the count balanced.
    /// </summary>
    public class SuspendRequest : IDisposable
    {
        public SuspendRequest()
        {
            RequestSuspend();
        }

        public void Dispose()
        {
            RequestResume();
        }
    }

    public static SuspendRequest Suspend()
    {
        return new SuspendRequest();
    }

    static void RequestSuspend()
    {
        if(IsValid)
        { 
            // Max clears any negative count first, so a single suspend always makes the count at
            // least 1.
            Instance.SuspentRequestCount = Mathf.Max(0, Instance.SuspentRequestCount) + 1;
        }
    }

    static void RequestResume()
    {
        if(IsValid)
        {
            Instance.SuspentRequestCount = Mathf.Max(0, Instance.SuspentRequestCount - 1);
        }
    }

    public static void NotificateMission(params MissionData[] missions)
    {
        NotificateMissionImpl(missions);
    }

    public static void NotificateNewFreeMission(List<MissionData> missions)
    {
        NotificateMissionImpl(missions);
    }

    private static void NotificateMissionImpl(IEnumerable<MissionData> missions)
    {
        if(!IsValid || missions.IsNullOrEmpty()) return;
        Instance.Enqueue(missions.Select(x => new NotifInfo(new MapMissionNotification.NotifMissionInfo(x))).ToArray());
    }

    /// <summary>
    /// Calls are removed at compile time unless the TL_DEBUG symbol is defined.
    /// </summary>
    [System.Diagnostics.Conditional("TL_DEBUG")]
    public static void NOTIFICATE_MISSION(MapMissionNotification.NotifMissionInfo mission)
    {
        if(!IsValid || mission == null) return;
        Instance.Enqueue(new NotifInfo(mission));
    }

    public static void NotificateMulti(int playerId, string playerName, MapMultiNotification.MultiType type, bool isRetire = false)
    {
        // Multiplayer notices are dropped when there is no name or no game data, or when the game
        // is already cleared.
        if(!IsValid || playerName.IsNullOrEmpty() || MapBody.GetGameData() == null) return;

        if(MapBody.GetGameData().IsGameClear()) return;

        Instance.Enqueue(new NotifInfo(new MapMultiNotification.NotifMultiInfo(type, playerId, playerName, isRetire)));
    }

    public static void NotificateMulti(int playerId, string playerName, ItemType itemType, string itemName, int num, bool success)
    {
        // Item notices with a count of zero or less are dropped.
        if(!IsValid || num <= 0) return;
        Instance.Enqueue(new NotifInfo(new MapMultiNotification.NotifMultiInfo(playerId, playerName, itemType, itemName, num, success)));
    }

    void Enqueue(params NotifInfo[] info)
    {
        const int MAX_QUEUE_COUNT = 100;
        // The limit is checked before adding, so one batch can push the queue past it. Example: at
        // 100 entries a batch of 5 still goes in (105), and later enqueues are dropped until the
        // queue drains.
        if(queue_.Count > MAX_QUEUE_COUNT) return;
        queue_.AddRange(info);
        Check();
    }

    void Check()
    {
        // Only one routine runs at a time, and nothing starts while the object is inactive;
        // entries wait for OnEnable.
        if(routine_ != null || queue_.IsNullOrEmpty() || !gameObject.activeInHierarchy) return;
        var notif = queue_.PopFirstMin(x => x.GetSortOrder());
        routine_ = WaitForNotification(notif);
        this.StartCoroutine(routine_,
            () =>
            {
                routine_ = null;
                Check();
            }
        );
    }

    IEnumerator WaitForNotification(NotifInfo info)
    {
        // Readiness is checked when the notice is played, not when it was queued.
        yield return new WaitUntil(() => IsReady);
        if(info.type_ == NotifType.Mission) 
            yield return WaitForNotificateMission(info);
        else 
            yield return WaitForNotificateMulti(info);
    }


    IEnumerator WaitForNotificateMission(NotifInfo info)
    {
        yield return MissionNotificate.WaitForNotificate(info.missionInfo_);
    }

    IEnumerator WaitForNotificateMulti(NotifInfo info)
    {
        yield return MultiNotificate.WaitForNotificate(info.multiInfo_);
    }

    bool IsReady
    {
        get
        {
            return !MapActionExecuter.UnderActing && SuspentRequestCount <= 0;
        }
    }

    void Start()
    {
        // While the map is movable and nothing is playing, mission progress is refreshed at most
        // once every 3 seconds. ThrottleFirst passes the first frame and ignores the rest of each
        // window.
        this.UpdateAsObservable()
            .Where(_ => MapBody.MapFieldUpdatable && MapBody.IsMovable && routine_ == null)
            .ThrottleFirst(TimeSpan.FromSeconds(3))
            .Subscribe(_ => MapBody.GetGameData().UpdateMission());

        // DistinctUntilChanged plus Where fires Check only on frames where IsReady turns true,
        // including the first frame if it starts true.
        this.UpdateAsObservable()
            .Select(x => IsReady)
            .DistinctUntilChanged()
            .Where(x => x)
            .Subscribe(_ => Check());
    }

    void OnDisable()
    {
        StopAllCoroutines();
        // The coroutine is stopped here, so routine_ is cleared by hand; otherwise Check would
        // never start another one.
        routine_ = null;
    }

    void OnEnable()
    {
        // Re-enabling resumes the queue with whatever entries remain.
        routine_ = null;
        Check();
    }
}
