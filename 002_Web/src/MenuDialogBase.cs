/*
 * Abstract base for menu dialogs built from a layout prefab under a parent transform. A subclass
 * calls Initialize with its prefab. Initialize creates the animated root and puts a translucent
 * black backdrop behind the dialog. It then hooks the optional Apply and Cancel buttons. A button
 * press records the first choice in IsSelect and raises ApplyEvent or CancelEvent; later presses
 * are ignored until ClearSelect. SetActive shows or hides the dialog, through the animator when
 * there is one and by toggling the root object otherwise.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public abstract class MenuDialogBase
{
    // 選択タイプ
    public enum Select
    {
        None = 0,
        Apply = 1,
        Cancel = 2,
    }

    private Transform parent_;
    private MenuInOutAnimator baseAnimator_;
    private bool isActive_;

    // ルート
    public GameObject RootObject { get; private set; }

    // 適用ボタン
    public GameObject ApplyObject { get; private set; }

    // キャンセルボタン
    public GameObject CancelObject { get; private set; }

    // 適用イベント
    public UnityEvent ApplyEvent { get; private set; }

    // キャンセルイベント
    public UnityEvent CancelEvent { get; private set; }

    // 選択されてるかどうか
    public Select IsSelect { get; private set; }

    // アクティブかどうか
    public bool IsActive
    {
        get { return this.isActive_; }
    }

    /// <summary>
    /// RootObject stays null until Initialize runs, so SetActive must not be called before then.
    /// </summary>
    public MenuDialogBase(Transform parent)
    {
        this.parent_ = parent;
        this.RootObject = null;
        this.ApplyEvent = new UnityEvent();
        this.CancelEvent = new UnityEvent();
        this.isActive_ = false;
    }

    /// <summary>
    /// Must be called once by the subclass before the dialog is used. It builds RootObject, the
    /// backdrop, the button hooks and the initial state.
    /// </summary>
    protected void Initialize(GameObject layoutOrg)
    {
        //--------------------------------------------------
        // アニメーション付きオブジェクトのルート
        //--------------------------------------------------
        var rootObj = new MenuAnimatorObject(this.parent_, layoutOrg, "RootObject");
        this.RootObject = rootObj.RootObject;
        this.baseAnimator_ = rootObj.Animator;

        // 拡縮設定（アニメーションをInOutメソッドで行うので１ではなく０）
        Transform trans = this.RootObject.transform;
        // With an animator, the dialog stays invisible at scale zero until In() grows it.
        trans.localScale = Vector3.zero;

        //--------------------------------------------------
        // 背後の黒画面を置く
        //--------------------------------------------------
        var tapguard = new GameObject("Tapguard");
        var tapguardRectTransform = tapguard.AddComponent<RectTransform>();
        tapguardRectTransform.SetParent(trans);
        tapguardRectTransform.localPosition = new Vector3(0f, 0f, 0f);
        tapguardRectTransform.localScale = new Vector3(1f, 1f, 1f);
        // The backdrop is sized to the screen's pixel dimensions when Initialize runs.
        tapguardRectTransform.sizeDelta = new Vector2(Screen.width, Screen.height);

        // 先頭にいてもらう
        tapguardRectTransform.SetAsFirstSibling();

        // 黒くする
        var image = tapguard.AddComponent<Image>();
        image.color = MenuPanelObject.BlackTranslucent();

        //--------------------------------------------------
        // 適用、キャンセルボタンの設定
        //--------------------------------------------------
        var btnSpace = trans.GetComponent<Transform>().Find("Dialog/FooterSpace/BtnSpace");

        this.ApplyObject = null;
        var btnApply = btnSpace.Find("LayoutItem/BtnApply");
        if (btnApply != null)
        {
            this.ApplyObject = btnApply.gameObject;
            var button = this.ApplyObject.GetComponent<Button>();
            button.onClick.AddListener(this.ApplyCallback);
        }

        this.CancelObject = null;
        var btnCancel = btnSpace.Find("LayoutItem/BtnCancel");
        if (btnCancel != null)
        {
            this.CancelObject = btnCancel.gameObject;
            var button = this.CancelObject.GetComponent<Button>();
            button.onClick.AddListener(this.CancelCallback);
        }

        // 既定値
        this.IsSelect = Select.None;
        this.isActive_ = false;
        // Without an animator, the state mirrors whether the prefab root starts active. With one,
        // it starts inactive.
        if (this.baseAnimator_ == null)
        {
            this.isActive_ = this.RootObject.activeSelf;
        }
    }

    /// <summary>
    /// Safe to call more than once; after the first call RootObject is null and the method returns
    /// early.
    /// </summary>
    protected void DestroyObject()
    {
        if (this.RootObject == null)
        {
            return;
        }

        Object.Destroy(this.RootObject);
        this.RootObject = null;
    }

    // アクティブ状態
    public void SetActive(bool isActive)
    {
        // The flag is set at once, even while an In or Out animation is still playing.
        this.isActive_ = isActive;

        if (this.baseAnimator_ == null)
        {
            this.RootObject.SetActive(isActive);
        }
        else
        {
            if (isActive)
            {
                this.baseAnimator_.In();
            }
            else
            {
                this.baseAnimator_.Out();
            }
        }
    }

    // 選択初期化
    public void ClearSelect()
    {
        this.IsSelect = Select.None;
    }

    // 適用ボタンが押された時のコールバック
    private void ApplyCallback()
    {
        // Only the first press counts. A second tap on either button does nothing until
        // ClearSelect resets IsSelect to None.
        if (this.IsSelect != Select.None)
        {
            return;
        }

        this.IsSelect = Select.Apply;
        this.ApplyEvent.Invoke();
    }

    // キャンセルボタンが押された時のコールバック
    private void CancelCallback()
    {
        if (this.IsSelect != Select.None)
        {
            return;
        }

        this.IsSelect = Select.Cancel;
        this.CancelEvent.Invoke();
    }
}
