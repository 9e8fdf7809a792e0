/*
 * Abstract base for equipment list panels. It instantiates a list layout from a prefab under the
 * given root, locates the grid, the scrollbar and the counter texts, and keeps the filter, the
 * sort type and the sort type's display string for subclasses. Subclasses supply ProcSetup, which
 * StartSetup runs as a coroutine on a component added to the parent. IsSetup is cleared before
 * each run and is left for the subclass to set again.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UniRx;

public abstract class MenuEquipmentTableCtrlBase
{
    private Transform parent_;

    private Transform rootLayout_;
    private Transform gridLayout_;
    private Scrollbar scrollBar_;

    private MenuColorText numerator_;
    private MenuColorText denominator_;
    private MenuColorText slash_;

    protected MenuEquipmentFilter filterItems_;
    protected MenuProperty.SortType sortType_;
    protected string sortStr_;

    public MenuEquipmentTableCtrlBase(Transform root, GameObject layoutOrg, MenuProperty.SortType sortType)
    {
        parent_ = root;
        MenuAnimatorObject ctrlAnimatorObj = new MenuAnimatorObject(root, layoutOrg, "ListBoxLayout");
        rootLayout_ = ctrlAnimatorObj.RootObject.transform;
        Animator = ctrlAnimatorObj.Animator;

        // The counter texts are looked up under the viewport, not under the layout root.
        Transform gridBase = rootLayout_.transform.Find("List/Scroll View/Viewport");
        gridLayout_ = gridBase.Find("ListLayout");
        scrollBar_ = rootLayout_.transform.Find("List/Scroll View/Scrollbar").GetComponent<Scrollbar>();

        numerator_ = new MenuColorText(gridBase.Find("Counter/YaorozuPossession").GetComponent<TextMeshProUGUI>());
        denominator_ = new MenuColorText(gridBase.Find("Counter/YaorozuMax").GetComponent<TextMeshProUGUI>());
        slash_ = new MenuColorText(gridBase.Find("Counter/Slash").GetComponent<TextMeshProUGUI>());
        
        sortType_ = sortType;
        // sortStr_ is derived once here, so CurrentSort follows sortType_ only if a subclass
        // updates both fields together.
        sortStr_ = MenuProperty.SortType2String(sortType_);

        ClearSelectInfo();
        IsSetup = false;
    }

    public MenuInOutAnimator Animator { get; private set; }
    public GameObject Layout { get { return rootLayout_.gameObject; } }
    public Transform GridRoot { get { return gridLayout_; } }
    public MenuEquipmentInfo SelectInfo { get; protected set; }
    public bool IsFiltering { get; protected set; }
    public string CurrentSort { get { return sortStr_; } }
    public bool IsSetup { get; protected set; }

    public void ClearSelectInfo()
    {
        SelectInfo = null;
    }

    protected void SetScrollHeight(int count)
    {
        GridLayoutGroup layoutGroup = gridLayout_.GetComponent<GridLayoutGroup>();

        // The row count is the item count divided by the column count, rounded up. For example, 7
        // items in 3 columns give 2 rows plus a carry of 1, so 3 rows. The grid's column
        // constraint must be a positive number.
        int carry = (count % layoutGroup.constraintCount == 0) ? 0 : 1;
        int line = (count / layoutGroup.constraintCount + carry);
        float size = (layoutGroup.cellSize.y + layoutGroup.spacing.y) * line;
        RectTransform rt = gridLayout_.transform as RectTransform;
        // Only the height changes. It covers every row plus one extra spacing and the top padding,
        // so with a cell height of 100, spacing of 10, 3 rows and padding of 5 it becomes 330 + 10
        // + 5 = 345.
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, size + layoutGroup.spacing.y + layoutGroup.padding.top);
        // Each resize also resets the scrollbar value to 1.
        scrollBar_.value = 1f;
    }

    public void SetCount(int num, int den)
    {
        bool flag = num > den;
        numerator_.Set(num.ToString(), flag);
        denominator_.Set(den.ToString(), flag);
        slash_.Set(slash_.Contents, flag);
    }

    protected abstract IEnumerator ProcSetup();

    public void StartSetup()
    {
        IsSetup = false;
        // A new component is added on every call, and each one runs its own setup coroutine.
        MenuCoroutineComponent component = parent_.gameObject.AddComponent<MenuCoroutineComponent>();
        component.SetCoroutine(new MenuCoroutineFunc(ProcSetup));
    }
}
