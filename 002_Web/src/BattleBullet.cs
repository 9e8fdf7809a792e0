/*
 * Flies a bullet GameObject frame by frame along a 2D orbit from a start point to a target
 * transform shifted by delta, then reports where it landed. Subclasses pick the orbit shape and
 * can reshape the start-to-end edge, and the base class supplies a linear time function.
 * MoveBullet asks for the orbit, time function and edge, derives the flight time from the edge
 * length and the bullet speed, and then yields once per orbit step. Each step sets the position,
 * an optional Z rotation and a Z depth derived from Y.
 */
using UnityEngine;
using System.Collections;
using starling;

public abstract class BattleBullet
{
    public abstract Orbit2D GetOrbit();

    public virtual OrbitEdgeTransform GetEdge(Vector2 start, Transform end, Vector2 delta)
    {
        return new OrbitEdgeTransform(start, end, delta);
    }

    public virtual OrbitTimeFunc GetTimeFunc()
    {
        return OrbitTimeFunc.Linear;
    }

    public IEnumerator MoveBullet(GameObject bullet, BattleCommandData command, Vector2 start, Transform destination, Vector2 delta, System.Action<Vector3> onComplete)
    {
        // With no bullet object, the callback still receives the intended hit point (destination
        // plus delta), so anything waiting on it can continue.
        if(bullet == null)
        {
            if(onComplete != null)
                onComplete(destination.position + (Vector3)delta);
            yield break;
        }

        var orbit = GetOrbit();
        var timeFunc = GetTimeFunc();
        var edge = GetEdge(start, destination, delta);
        // Flight time is edge length over speed times the command's coefficient. For example,
        // length 8, speed 4 and coefficient 0.5 give 4 seconds, so a larger coefficient means a
        // shorter flight.
        var time = edge.GetDirection().magnitude / (BulletSpeed * command.EffectData.BulletMoveTimeCoef);
        var tr = bullet.transform;

        var reverse = IsDirReverse(edge.Start, edge.Dest);

        // A target to the right gives an x scale of -1, a mirrored sprite. The x scale is reset to
        // exactly ±1, and y keeps its current value.
        tr.SetLocalScale2D(new Vector2(reverse ? -1 : 1, tr.localScale.y));

        // Each step pairs a position (First) with an optional angle (Second). The same reverse
        // flag is passed along so the orbit's rotation can match the mirrored sprite.
        foreach(var pw in Orbit2D.CalculateWithRotate(orbit.Calc(edge, timeFunc, time), reverse))
        {
            var pos = pw.First;
            // Only X and Y follow the orbit here, and Z is recomputed from the new Y two lines
            // below so draw depth tracks height on screen.
            tr.position = new Vector3(pos.x, pos.y, tr.position.z);
            if(pw.Second != null)
            {
                tr.SetLocalEulerAngleZ((float)pw.Second);
            }
            tr.SetLocalPosZ(BattleModelSort.ZOffsetByY(tr.position.y));

            yield return null;
        }
        // Reports the last reached position with z dropped to 0, not the nominal destination.
        if(onComplete != null)
            onComplete(new Vector2(tr.position.x, tr.position.y));
    }

    /// <summary>
    /// Reverse means the end lies strictly to the right. Equal x counts as not reversed.
    /// </summary>
    public static bool IsDirReverse(Vector2 start, Vector2 end)
    {
        return end.x > start.x;
    }

    protected static BattleEffectManager BulletMgr
    {
        get
        {
            return Battle.GetEffectManager();
        }
    }

    protected static float BulletSpeed
    {
        get
        {
            // Without an effect manager the speed falls back to 4.
            return BulletMgr == null ? 4 : BulletMgr.BulletParam.BulletSpeed;
        }
    }
}

public class BattleBulletDirect : BattleBullet
{
    public override Orbit2D GetOrbit()
    {
        return Orbit2D.Direct;
    }
}

[SerializeField]
public class BattleBulletMeteor : BattleBulletDirect
{
    /// <summary>
    /// Starts the meteor off-screen diagonally above the target: dist is half the world-space
    /// length of the screen diagonal, and the start becomes target + delta + (±dist, dist). For
    /// example, a diagonal of 10 gives a start 5 units up and 5 units to the side, on the left when
    /// the target lies right of the original start. Without a field camera the plain edge is used.
    /// </summary>
    public override OrbitEdgeTransform GetEdge(Vector2 start, Transform end, Vector2 delta)
    {
        var camera = Battle.GetFieldCamera();

        if(camera == null) return base.GetEdge(start, end, delta);

        var coef = IsDirReverse(start, end.position) ? -1 : 1;

        var ratio = new Vector3(coef, 1);

        var v0 = camera.ScreenToWorldPoint(Vector3.zero);
        var v1 = camera.ScreenToWorldPoint(CameraUtility.GameScreenSize);

        var dist = ((Vector2)(v0 - v1)).magnitude / 2;

        start = end.position + (Vector3)delta + (ratio * dist);
        return new OrbitEdgeTransform(start, end, delta);
    }
}

[System.Serializable]
public class BattleBulletParabora : BattleBullet
{
    /// <summary>
    /// The constructor replaces this initializer's curve, and values serialized in the asset take
    /// precedence when Unity deserializes it.
    /// </summary>
    [SerializeField]
    JumpOrbit orbit_ = new JumpOrbit(5);

    public BattleBulletParabora(float curve)
    {
        orbit_ = new JumpOrbit(curve);
    }

    public override Orbit2D GetOrbit()
    {
        return orbit_;
    }

}

[System.Serializable]
public class BattleBulletRandomParabora : BattleBullet
{
    [SerializeField]
    RandomJumpOrbit orbit_ = new RandomJumpOrbit(1, 3);

    public BattleBulletRandomParabora(float min, float max)
    {
        orbit_ = new RandomJumpOrbit(min, max);
    }

    public override Orbit2D GetOrbit()
    {
        return orbit_;
    }

}

[System.Serializable]
public class BattleBulletWave : BattleBullet
{
    [SerializeField]
    WaveOrbit orbit_ = new WaveOrbit(1, 1);

    public BattleBulletWave() { }
    public BattleBulletWave(float amptitude, float hz)
    {
        orbit_ = new WaveOrbit(amptitude, hz);
    }

    public override Orbit2D GetOrbit()
    {
        return orbit_;
    }
}
