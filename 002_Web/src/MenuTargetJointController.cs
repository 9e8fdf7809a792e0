/*
 * Lets the user drag a physics object with a pointer. Initialize adds a disabled TargetJoint2D to
 * the joint object and a fully transparent Image to this object, and finds the camera named "Main
 * Camera". A press enables the joint and locks onto that pointer id. Drags from that pointer move
 * the joint target inside a clamped screen band, and release disables the joint. IsMoved records
 * whether a drag has happened since the press, and IsDragging reports whether a pointer is locked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// おみくじコマンダー　TargetJoint制御
/// </summary>
public class MenuTargetJointController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    private TargetJoint2D target_;          //ターゲットジョイント
    private Image image_;                   //画像
    private int id_;                        //タップID
    private bool isKeepId_;                 //保持ID有
    private Camera camera_;                 //メインカメラ
    private GameObject jointObject_;        //アタッチオブジェクト
    private RectTransform ctrlArea_;        //コントロールエリア

    /// <summary>
    /// Screen-pixel limits for the vertical position of the drag target; the two values name the
    /// lower and upper y bound that Mathf.Clamp uses.
    /// </summary>
    private const float yMin_ = 320.0f;         //認識範囲上端
    private const float yMax_ = 520.0f;         //認識範囲下端

    /// <summary>
    /// 移動有無？（クリア前提）
    /// </summary>
    public bool IsMoved { get; private set; }
    /// <summary>
    /// ドラッグ中有無？
    /// </summary>
    public bool IsDragging
    {
        get
        {
            return isKeepId_;
        }
    }
    /// <summary>
    /// 押下通知
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerDown(PointerEventData eventData)
    {
        // A second pointer is ignored while one is already held.
        if(isKeepId_)
        {
            return;
        }
        // If no main camera was found, presses are ignored, so dragging never starts.
        if(camera_== null)
        {
            return;
        }
        target_.enabled = true;
        id_ = eventData.pointerId;
        isKeepId_ = true;
        IsMoved = false;
        // The target is placed at the press point, so the joint first pulls toward where the user
        // touched.
        target_.target = camera_.ScreenToWorldPoint(eventData.position);
    }
    /// <summary>
    /// 離す通知
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerUp(PointerEventData eventData)
    {
        if(isKeepId_==false)
        {
            return;
        }
        target_.enabled = false;
        id_ = -1;
        isKeepId_ = false;
        ClearMoveFlag();
    }
    /// <summary>
    /// ドラッグ通知
    /// </summary>
    /// <param name="eventData"></param>
    public void OnDrag(PointerEventData eventData)
    {
        // Only the locked pointer moves the target; id_ is -1 while nothing is held.
        if (id_ != eventData.pointerId)
        {
            return;
        }

        var rt = ctrlArea_.rect;
        // For example, a position of (900, 600) on a 720-pixel-wide screen is clamped to (720,
        // 520).
        var x = Mathf.Clamp(eventData.position.x, 0, Screen.width);
        var y = Mathf.Clamp(eventData.position.y, yMin_, yMax_);
        var data = camera_.ScreenToWorldPoint(new Vector2(x, y));
        target_.target = data;
        IsMoved = true;
    }
    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="jointObject">アタッチオブジェクト</param>
    public void Initialize(GameObject jointObject,RectTransform ctrlArea)
    {
        jointObject_ = jointObject;
        ctrlArea_ = ctrlArea;
        target_ = jointObject_.AddComponent<TargetJoint2D>();
        // A transparent Image gives this object a raycast target, so that the EventSystem delivers
        // pointer events to it.
        image_ = gameObject.AddComponent<Image>();
        image_.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        id_ = -1;
        isKeepId_ = false;
        ClearMoveFlag();
        target_.anchor = Vector2.zero;
        target_.target = Vector2.zero;
        // Turning off autoConfigureTarget means the target is only ever the value this code sets.
        target_.autoConfigureTarget = false;
        target_.maxForce = 10000.0f;
        target_.dampingRatio = 0.05f;
        target_.frequency = 3.0f;
        target_.enabled = false;
        camera_ = null;
        var list = Camera.allCameras;
        foreach(var mv in list)
        {
            // Needs an exact name match; the first matching camera is used.
            if(mv.name.CompareTo("Main Camera")==0)
            {
                camera_ = mv;
                break;
            }
        }
    }
    /// <summary>
    /// 移動クリア
    /// </summary>
    public void ClearMoveFlag()
    {
        IsMoved = false;
    }
}
