/*
 * On Awake it adds a dynamic Rigidbody2D to the object. Setup then adds a HingeJoint2D to a given
 * body, with optional angle limits, and records the current distance to that body. Each LateUpdate
 * puts the object back on a circle of that radius around the connected body, so the link length
 * stays fixed after physics moves it. Setup must run before the first LateUpdate, because
 * LateUpdate reads hinge_.
 */
using UnityEngine;
/// <summary>
/// メニュー HingeJoint制御
/// </summary>
public class MenuHingeJointComponent : MonoBehaviour
{
#pragma warning disable
    Rigidbody2D rigidbody_; //リジッドボディ
    HingeJoint2D hinge_;    //HingeJoint
    float distance_;        //距離
    /// <summary>
    /// Rigidbody2D 参照
    /// </summary>
    public Rigidbody2D Rigidbody { get { return rigidbody_; } }

    /// <summary>
    /// 初期化
    /// </summary>
    void Awake()
    {
        rigidbody_ = gameObject.AddComponent<Rigidbody2D>();
        rigidbody_.useAutoMass = false;
        rigidbody_.mass = 1.0f;
        rigidbody_.drag = 0.0f;
        rigidbody_.angularDrag = 0.25f;
        rigidbody_.gravityScale = 1.0f;
        rigidbody_.isKinematic = false;
        rigidbody_.interpolation = RigidbodyInterpolation2D.None;
        rigidbody_.sleepMode = RigidbodySleepMode2D.StartAwake;
        rigidbody_.collisionDetectionMode = CollisionDetectionMode2D.Discrete;
        distance_ = 0.0f;
    }
    /// <summary>
    /// 更新(late)
    /// </summary>
    void LateUpdate()
    {
        if (hinge_.connectedBody != null)
        {
            // For example, with the body at (0,0), a distance of 2 and the object at (3,4), the
            // direction is (0.6,0.8) and the object is moved to (1.2,1.6).
            Vector3 mv = Vector3.Normalize(transform.position - hinge_.connectedBody.gameObject.transform.position);
            transform.position = hinge_.connectedBody.gameObject.transform.position + (mv * distance_);
        }
    }
    /// <summary>
    /// セットアップ
    /// </summary>
    /// <param name="rigidbody">リンク</param>
    public void Setup(Rigidbody2D rigidbody, bool isUse,Vector2 angle)
    {
        hinge_ = gameObject.AddComponent<HingeJoint2D>();
        hinge_.connectedBody = rigidbody;
        hinge_.autoConfigureConnectedAnchor = true;
        JointAngleLimits2D limit = new JointAngleLimits2D();
        // angle.x is the lower limit and angle.y the upper limit, applied only when isUse is true.
        limit.min = angle.x;
        limit.max = angle.y;
        hinge_.useLimits = isUse;
        hinge_.limits = limit;
        if (hinge_.connectedBody != null)
        {
            // The distance stays 0 when no body is connected.
            distance_ = Vector3.Distance(hinge_.connectedBody.gameObject.transform.position, transform.position);
        }
    }

#pragma warning restore
}
