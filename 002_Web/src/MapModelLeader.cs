/*
 * Moves the leader toward the GPS point, which is converted into its parent's local space.
 */
using UnityEngine;

public class MapModelLeader : MapCharacterModel
{
    #region ~地図で現在、GPSで立つ場所に行くための動く処理

    protected override Vector2 LocalDest
    {
        get { return (Vector2) transform.parent.InverseTransformPoint(GpsPoint.Instance.transform.GetPos2D()); }
    }

    bool isWalking_ = false;
    public override bool IsWalking { get { return isWalking_; } }

    private float speed_ = 0f;

    protected override void Check()
    {
        var dest = LocalDest;
        var diff = dest - LocalPos;
        var distance = diff.magnitude;

        // While idle, the leader ignores offsets smaller than the follow interval, so small GPS
        // jitter does not start a walk.
        if (!IsWalking && distance < FollowIntervalLocalLength)
            return;

        // Speed can only rise during a walk and is reset to zero on arrival.
        speed_ = Mathf.Max(speed_, CalcSpeed(distance));

        // Snaps to the destination when it is within one frame's step, or when it is farther than
        // the warp distance.
        if (distance < speed_ * Time.deltaTime || distance > WaprIntervalLocalLength)
        {
            LocalPos = dest;
            isWalking_ = false;
            speed_ = 0f;
        }
        else
        {
            LocalPos += diff.normalized * speed_ * Time.deltaTime;
            isWalking_ = true;
        }

        /// ローカル座標を記録
        SaveLocalPosition();
    }

    #endregion
}
