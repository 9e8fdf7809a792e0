/*
 * Moves this object in a 2D circle around center_. Radius and speed come from the parameter
 * singleton, or 2 and 1 when that singleton is not valid.
 */
using UnityEngine;

public class BulletEffectTestRotater : MonoBehaviour
{
    [SerializeField]
    private Transform center_;

    float theta_;

    float Radius { get { return BulletEffectTestParameter.IsValid ? BulletEffectTestParameter.RotParam.radius_ : 2.0f; } }
    float Speed { get { return BulletEffectTestParameter.IsValid ? BulletEffectTestParameter.RotParam.speed_ : 1.0f; } }

    // Update is called once per frame
    void Update()
    {
        if (center_ == null)
            return;

        // Speed is in radians per second. Example: at speed 1, one full circle takes about 6.28
        // seconds.
        theta_ += Time.deltaTime * Speed;
        var x = Radius * Mathf.Cos(theta_);
        var y = Radius * Mathf.Sin(theta_);

        transform.SetPos2D(new Vector2(x, y) + center_.GetPos2D());
    }
}
