/*
 * Holds one fog's type, spawn position and last absorb time. It borrows its Animator from
 * FogManager only while the fog is shown: any use of Controller spawns one on demand, and hiding
 * hands it back through Recall.
 */
using System;
using UnityEngine;

/// <summary>
/// フォグ一つ分のデータ
/// </summary>
public class MapFog
{
    public FogType Type { get; private set; }
    Animator controller_ = null;
    Animator Controller
    {
        get
        {
            return controller_ ?? (controller_ = FogManager.Instance.Spawn(Type, InitLocalPos));
        }
    }
    /// <summary>
    /// Reading Controller spawns an instance, so check this instead when only asking whether one
    /// exists.
    /// </summary>
    public bool HasInstance { get { return controller_ != null; } }

    public float LastAbsorbedTime { get; set; }
    public Vector2 InitLocalPos { get; private set; }

    public MapFog(FogType type, Vector2 localPos)
    {
        Type = type;
        // -1 marks a fog that has not been absorbed yet; Absorbed stores Time.time.
        this.LastAbsorbedTime = -1.0f;
        this.InitLocalPos = localPos;
    }

    public void SetActive(bool enable)
    {
        if (enable == true)
        {
            this.Controller.SetTrigger("In");
            this.Controller.transform.SetLocalScale2D(Vector2.one);
        }
        else
        {
            // controller_ is passed by ref, so Recall can change it, which decides whether the
            // next Controller read spawns again.
            FogManager.Instance.Recall(Type, ref controller_);
        }
    }

    public void Reborn()
    {
        SetActive(true);
        this.Controller.transform.SetLocalPos2D(InitLocalPos);
    }

    public void Absorbed()
    {
        SetActive(false);
        LastAbsorbedTime = Time.time;
    }

    //ルートのグループを変更(スピードを上げるときに使用)
    public void SetParent(Transform tr)
    {
        this.Controller.transform.SetParent(tr, false);
    }

    public Vector2 GetPos2D()
    {
        // Like SetParent and SetTransform, this spawns an instance if none is held.
        return this.Controller.transform.GetPos2D();
    }

    public void SetTransform(Vector2 pos,Vector2 localScale,Vector3 localEulerAngle)
    {
        var controller = this.Controller;
        controller.transform.SetPos2D(pos);
        controller.transform.SetLocalScale2D(localScale);
        controller.transform.localEulerAngles = localEulerAngle;
    }
}
