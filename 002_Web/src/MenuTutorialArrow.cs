/*
 * Manages one runtime-created arrow object carrying a MapScenarioTutorialArrow and always drives
 * its element 0. Create builds a fresh object that starts hidden; Show attaches it under a parent
 * at a local position and shows a tap arrow; Hide hides it and Destroy removes the object.
 */
using UnityEngine;

/// <summary>
/// 旧チュートリアルで使われている矢印の制御
/// </summary>
public class MenuTutorialArrow
{
    private GameObject object_;                 // 矢印のゲームオブジェクト
    private MapScenarioTutorialArrow arrow_;    // 矢印のスクリプト
    private readonly int index_;                // 使用する矢印スクリプトの要素番号

    public MenuTutorialArrow()
    {
        object_ = null;
        arrow_ = null;
        index_ = 0;
    }

    public bool IsCreate { get { return object_ != null; } }

    /// <summary>
    /// 作成
    /// </summary>
    public void Create()
    {
        // Any earlier arrow object is destroyed first so repeated Create calls keep only one.
        Destroy();
        object_ = new GameObject("MenuTutorialArrow");
        arrow_ = object_.AddComponent<MapScenarioTutorialArrow>();
        arrow_.Hide(index_);
    }

    /// <summary>
    /// 破棄
    /// </summary>
    public void Destroy()
    {
        if (null == object_) { return; }

        // Unity destroys the object at the end of the frame, but object_ is cleared now so
        // IsCreate turns false at once.
        Object.Destroy(object_);
        object_ = null;
    }

    /// <summary>
    /// 矢印の表示と配置
    /// </summary>
    public void Show(Transform parent, Vector3 localPos)
    {
        // Does nothing before Create.
        if (null == object_) { return;  }

        object_.transform.SetParent(parent);
        object_.transform.localPosition = localPos;
        // SetParent keeps the world transform by default, which can alter local scale, so scale is
        // reset to one after reparenting.
        object_.transform.localScale = Vector3.one;
        arrow_.Show(index_, TutorialArrowType.Tap, Vector2.zero);
    }

    /// <summary>
    /// 矢印を非表示
    /// </summary>
    public void Hide()
    {
        // Does nothing before Create.
        if (null == arrow_) { return; }
        arrow_.Hide(index_);
    }
}
