/*
 * Common base for the table variants. It owns the table control and the button controller and
 * exposes their state through pass-through properties. Control and BtnCtrl stay null until a
 * subclass constructor calls Initialize. Initialize builds the button controller first, because
 * the control is created from its list box object. It then initializes the buttons on the
 * control's layout and starts setup.
 */
using System;
using UnityEngine.UI;
using TMPro;

public abstract class MenuYaorozuTableBase {
    private MenuYaorozuTableControl  control_;
    private MenuSelectTableBtnCtrl   btnCtrl_;

    protected MenuYaorozuTableBase() {
    }

    public MenuYaorozuTableControl Control {
        get { return control_; }
    }

    public MenuInOutAnimator Animator {
        get { return Control.Animator; }
    }

    public bool IsLongTap {
        get { return Control.IsLongTap; }
    }

    public MenuSelectTableBtnCtrl.Select IsSelect {
        get { return btnCtrl_.IsSelect; }
    }

    public MenuYaorozuInfo SelectInfo {
        get { return Control.SelectInfo; }
    }

    public abstract void Update();

    public MenuSelectTableBtnCtrl BtnCtrl { 
        get { return btnCtrl_; }
    }

    public MenuMilestone Milestone {
        get { return control_.Milestone; }
    }

    public TextMeshProUGUI Title {
        get { return control_.MilestoneTitle; }
    }

    public void Initialize(UnityEngine.Transform root, MenuYaorozuSortHolder holder, MenuProperty.SortType sortType, System.Action<MenuProperty.SortType> setSaveData, Action<MenuYaorozuInfo> addFunc) {
        // ボタンコントロールマネージャ
        btnCtrl_ = new MenuSelectTableBtnCtrl();
        // テーブルコントロールマネージャ生成
        control_ = new MenuYaorozuTableControl(root, btnCtrl_.ListBoxAttached, holder, sortType, setSaveData, addFunc);
        // ボタンマネージャ初期化
        btnCtrl_.Initialize(Control.Layout.transform);
        // セットアップ開始
        Control.StartSetup();
    }

    /// <summary>
    /// The null check covers calls made before Initialize has created the control.
    /// </summary>
    public void ClearSelectInfo() {
        if (Control == null) {
            return;
        }
        Control.ClearSelectInfo();
    }

    public void SetActive(bool isActive) {
        if (Control == null) {
            return;
        }
        if (isActive) {
            control_.Milestone.SetActive(isActive);
            Animator.In();
            // Before setup finishes, setup itself builds the icons, so a rearray is only requested
            // afterwards.
            if (Control.IsSetup) {
                control_.Rearray();
            }
        } else {
            control_.Milestone.SetActive(isActive);
            // The sort/filter dialog is closed before the table animates out, so it is not left
            // open over a hidden table.
            control_.CloseSortFilterDialog();
            Animator.Out();
        }
    }

    public void SetEnableScrollRect(bool isEnable) {
        // Without a scroll rect, the call does nothing.
        var scrollRect = control_.GetScrollRect();
        if (scrollRect == null) {
            return;
        }
        scrollRect.enabled = isEnable;
    }
}
