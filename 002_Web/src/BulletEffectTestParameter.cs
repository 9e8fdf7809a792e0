/*
 * Singleton that holds the tuning values for the bullet effect test. Its static properties read
 * through Instance, so other test scripts get the scene's inspector values without holding a
 * reference.
 */
using System;
using UnityEngine;

public class BulletEffectTestParameter : SingletonBehaviour<BulletEffectTestParameter>
{
    /// <summary>
    /// Radius and angular speed for the orbiting target; BulletEffectTestRotater reads them.
    /// </summary>
    [Serializable]
    public class RotateParam
    {
        public float radius_;
        public float speed_;
    }

    public GameObject bulletPrefab_;
    public GameObject hitPrefab_;
    public float bulletMoveTimeCoef_;
    public float bulletInterval_;
    public BulletMoveType bulletMoveType_;
    public RotateParam rotParam_;

    public static GameObject BulletPrefab { get { return Instance.bulletPrefab_; } }
    public static GameObject HitPrefab { get { return Instance.hitPrefab_; } }
    public static float BulletMoveTimeCoef { get { return Instance.bulletMoveTimeCoef_; } }
    public static float BulletInterval { get { return Instance.bulletInterval_; }  }
    public static BulletMoveType BulletMoveType { get { return Instance.bulletMoveType_; } }
    public static RotateParam RotParam { get { return Instance.rotParam_; } }
}
