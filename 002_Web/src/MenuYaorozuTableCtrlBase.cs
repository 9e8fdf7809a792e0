/*
 * Base controller for a scrollable grid list of Yaorozu entries. The constructor instantiates and
 * wires the list layout, subclasses fill it in ProcSetup, and SetScrollHeight sizes the content to
 * the item count. Selection and long-tap state live in the Info object, which ClearSelectInfo
 * resets.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public abstract class MenuYaorozuTableCtrlBase
{
    public class Info
    {
        public MenuYaorozuInfo select_;
        public bool isLongTap_;
    }
    
    private Transform parent_;
    private Transform rootLayout_;
    private Transform gridLayout_;
    private Scrollbar scrollBar_;

    public GameObject Layout { get { return rootLayout_.gameObject; } }
    public Transform GridRoot { get { return gridLayout_; } }
    public MenuYaorozuInfo SelectInfo { get { return info_.select_; } }
    public bool IsLongTap { get { return info_.isLongTap_; } }
    public MenuInOutAnimator Animator { get; private set; }
    public string CurrentSort { get { return sortStr_; } }
    
    public bool IsSetup { get; protected set; }
    
    protected Info info_;

    protected MenuYaorozuFilter filterItems_;
    protected MenuProperty.SortType sortType_;
    protected string sortStr_;
    
    public MenuYaorozuTableCtrlBase(Transform root, GameObject layoutOrg, MenuProperty.SortType sortType)
    {
        parent_ = root;
        
        var l = new MenuAnimatorObject(root, layoutOrg, "ListBoxLayout");
        
        {
            // The layout starts at zero scale, so it is invisible until something scales it up.
            l.RootObject.transform.localScale = Vector3.zero;
            rootLayout_ = l.RootObject.transform;
            scrollBar_ = rootLayout_.Find("List/Scroll View/Scrollbar").GetComponent<Scrollbar>();
            var viewport = rootLayout_.Find("List/Scroll View/Viewport");
            Animator = l.Animator;
            
            sortType_ = sortType;
            // sortStr_ is derived once here, so a subclass that changes sortType_ must update
            // sortStr_ too, or CurrentSort goes stale.
            sortStr_ = MenuProperty.SortType2String(sortType_);
            
            gridLayout_ = viewport.Find("ListLayout");
            // A nested Canvas with its own GraphicRaycaster lets the grid items receive clicks,
            // and RectMask2D on the Scroll View clips the items to its rectangle.
            gridLayout_.gameObject.AddComponent<Canvas>();
            gridLayout_.gameObject.AddComponent<GraphicRaycaster>();
            viewport.parent.gameObject.AddComponent<RectMask2D>();
        }

        info_ = new Info();
        ClearSelectInfo();
    }

    public void ClearSelectInfo()
    {
        info_.select_ = null;
        info_.isLongTap_ = false;
    }

    protected void SetScrollHeight(int count)
    {
        var glg = gridLayout_.GetComponent<GridLayoutGroup>();
        // Rows are count divided by constraintCount, rounded up. With constraintCount 4 and 10
        // items, 10 % 4 = 2 adds a row, giving 3 rows. With a cell height of 100, spacing of 10
        // and top padding of 5, the height is 3 × 110 + 10 + 5 = 345.
        var addLine = (count % glg.constraintCount) != 0 ? 1 : 0;
        var line = (count / glg.constraintCount) + addLine;
        var sy = (glg.cellSize.y + glg.spacing.y) * line;

        var rt = gridLayout_.transform as RectTransform;
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, sy + glg.spacing.y + glg.padding.top);

        scrollBar_.value = 1.0f;
    }

    public void StartSetup()
    {
        IsSetup = false;

        // Each call adds another MenuCoroutineComponent to the parent, and IsSetup stays false
        // until a subclass sets it through the protected setter.
        var cr = parent_.gameObject.AddComponent<MenuCoroutineComponent>();
        cr.SetCoroutine(new MenuCoroutineFunc(this.ProcSetup));
    }
    
    protected abstract IEnumerator ProcSetup();
}
