/*
 * Keeps a marker at the player's last map location and adds the distance walked between periodic
 * location checks to the game's move meter.
 */
using UnityEngine;
using UniRx;
using System;
using System.Linq;

public class GpsPoint : SingletonBehaviour<GpsPoint>
{
    public Location? Location { get; set; }

    void Start()
    {
        //追従させるため
        var Sync = GetComponentInParent<MapFieldSynchronizer>();
        // After every map sync, the marker copies the map's x scale into its own z scale and is
        // placed again from the last location.
        Sync.OnAfterSyncedAsObservable().Subscribe(s =>
        {
            transform.SetLocalScaleZ(s.LocalScale.x);

            if (MapField.Available)
            {
                //同期されるため、再計算されてしまうので気をつける
                var l = MapField.GetLastLocation();
                transform.SetPos2D(MapField.Instance.Location2Unit(l));
            }
        });
    }

    public void SetUp()
    {
        Location location;
        // Seeds the previous location only while the location service is running; otherwise the
        // first tick seeds it.
        if ((MapField.GetLastLocation(out location)) == LocationServiceStatus.Running)
        {
            this.Location = location;
        }

        var Time = Observable.Interval(TimeSpan.FromSeconds(MapBody.Parameter.AddMoveMeterCheckSecond));
        Time.Where(_ => MapBody.Available && MapBody.IsMovable && !MapSpeedLimitDialog.IsOverSpeedOrDefault).Subscribe(_ =>
        {
            var l = MapField.GetLastLocation();
            if (!Location.HasValue)
            {
                Location = l;
            }

            if (!Location.Value.Equals(l))
            {
                // Moves above the limit times the interval are dropped, e.g. a limit of 10 over a
                // 5 second interval rejects anything over 50. Location is still updated, so the
                // next check measures from the new point.
                var move = l.DistanceToLocation(Location.Value).magnitude;
                //あり得ない動きの時は無視する
                if (move <= MapBody.Parameter.AddMoveMeterCheckLimit * MapBody.Parameter.AddMoveMeterCheckSecond)
                {
                    MapBody.Instance.GameData.MoveMeter += move;
                }
            }

            //更新
            Location = l;

        }).AddTo(this);
    }
}
