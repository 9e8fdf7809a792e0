/*
 * Shows one mission notification on the child column under "Layout/MapMissionCurrent" and keeps
 * that column hidden while idle. The caller yields on WaitForNotificate, which drops stale
 * progress notices, shows the column for the time set in the map HUD parameters (3 seconds if
 * there are none), and then hides it. The column view is built lazily from the cached transform
 * the first time it is used.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class MapMissionNotification : MonoBehaviour
{
    MapMissionNotificationColumn column_;

    CachedTransformFinder cachedColumn_ = new CachedTransformFinder("Layout/MapMissionCurrent");
    Transform ColumnObject { get { return cachedColumn_.I(transform); } }

    MapMissionNotificationColumn Column { get { return column_ ?? (column_ = new MapMissionNotificationColumn(ColumnObject)); } }

    void Awake()
    {
        ColumnObject.gameObject.SetActive(false);
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    public IEnumerator WaitForNotificate(NotifMissionInfo data)
    {
        if(data.IsSkip) yield break;
        Column.SetActive(true);
        var param = MapHud.GetParam();
        float time = param == null ? 3f : param.MissionNotifTime;
        yield return Column.Show(data, time);
        Column.SetActive(false);
    }

    public class NotifMissionInfo
    {
        public readonly MissionData mission_;
        public readonly MissionState state_;
        public readonly int progress_;
        public NotifMissionInfo(MissionData mission)
        {
            mission_ = mission;
            state_ = mission.State;
            progress_ = mission.CurrentValue;
        }

        public NotifMissionInfo(MissionData mission, MissionState state, int progress)
        {
            mission_ = mission;
            state_ = state;
            progress_ = progress;
        }

        /// <summary>
        /// True when the mission is already Achieved now but this notice recorded an Updated state,
        /// so a progress popup that was queued before completion is dropped.
        /// </summary>
        public bool IsSkip
        {
            get { return mission_.State == MissionState.Achieved && state_ == MissionState.Updated; }
        }
    }

}
