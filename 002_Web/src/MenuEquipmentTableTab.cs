/*
 * Category tab strip for the equipment list, split across two pages of five toggles each and
 * mapped by category in dict_. Katana starts selected. When a toggle turns on, the registered
 * callback is asked, and the stored category only changes if the callback returns true; otherwise
 * the previous toggle is forced back on. Pages change through animator triggers, fired by the
 * left/right buttons or by a swipe, which is only checked when UpdateSwipe is called. A tap
 * detected by the swipe is hit-tested against the visible page's toggles, and this needs
 * SetDrawingCamera to have been called first.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class MenuEquipmentTableTab
{
    private enum ShowTab
    {
        Tab1,
        Tab2,
    }

    private Transform parent_;
    private Transform tab1_;
    private Transform tab2_;

    private Camera camera_;

    private Animator animator_;
    private MenuEquipmentTableTabSwipe swipe_;
    private ToggleGroup toggleGrp_;
    private Dictionary<EquipmentCategory, MenuToggle> dict_;
    /// <summary>
    /// This is the veto hook: returning false rejects the new category. When it is null, every
    /// change is accepted.
    /// </summary>
    private Func<EquipmentCategory, bool> categoryChangeFunc_;
    private EquipmentCategory categoryId_;
    private ShowTab showTabId_;

    private ExButton btnLeft_;
    private ExButton btnRight_;

    public EquipmentCategory CategoryId { get { return categoryId_; } }
    public Dictionary<EquipmentCategory, MenuToggle> ToggleDict { get { return dict_; } }

    public MenuEquipmentTableTab(Transform parent)
    {
        parent_ = parent;

        animator_ = parent_.GetComponent<Animator>();
        toggleGrp_ = parent_.Find("ToggleBtn").GetComponent<ToggleGroup>();
        dict_ = new Dictionary<EquipmentCategory, MenuToggle>();

        tab1_ = toggleGrp_.transform.Find("Tab1");
        dict_[EquipmentCategory.Katana] = MakeMenuToggle(tab1_.Find("BtnKatana"));
        dict_[EquipmentCategory.Polearm] = MakeMenuToggle(tab1_.Find("BtnPolearm"));
        dict_[EquipmentCategory.Fighting] = MakeMenuToggle(tab1_.Find("BtnFighting"));
        dict_[EquipmentCategory.Throwing] = MakeMenuToggle(tab1_.Find("BtnThrowing"));
        dict_[EquipmentCategory.Ritual] = MakeMenuToggle(tab1_.Find("BtnRitual"));

        tab2_ = toggleGrp_.transform.Find("Tab2");
        dict_[EquipmentCategory.Book] = MakeMenuToggle(tab2_.Find("BtnBook"));
        dict_[EquipmentCategory.Firearm] = MakeMenuToggle(tab2_.Find("BtnFirearm"));
        dict_[EquipmentCategory.HeavyCloth] = MakeMenuToggle(tab2_.Find("BtnHeavyCloth"));
        dict_[EquipmentCategory.LightCloth] = MakeMenuToggle(tab2_.Find("BtnLightCloth"));
        dict_[EquipmentCategory.None] = MakeMenuToggle(tab2_.Find("BtnNone"));

        btnLeft_ = parent_.Find("BtnLeft/Left").GetComponent<ExButton>();
        btnRight_ = parent_.Find("BtnRight/Right").GetComponent<ExButton>();
        btnLeft_.onClick.AddListener(() => MoveAnimate(ShowTab.Tab1));
        btnRight_.onClick.AddListener(() => MoveAnimate(ShowTab.Tab2));

        showTabId_ = ShowTab.Tab1;

        swipe_ = new MenuEquipmentTableTabSwipe(parent_ as RectTransform);

        // Both arrow buttons' parents are moved to the end of the sibling order, so they are drawn
        // above the toggle pages.
        btnLeft_.transform.parent.SetAsLastSibling();
        btnRight_.transform.parent.SetAsLastSibling();

        categoryId_ = EquipmentCategory.Katana;
        // Only the default toggle is left on. The others are switched off before any listener is
        // attached, so no category callback fires during construction.
        foreach (EquipmentCategory category in dict_.Keys)
        {
            if (category == categoryId_)
            {
                continue;
            }
            dict_[category].IsOn = false;
        }
        dict_[categoryId_].IsOn = true;
        categoryChangeFunc_ = null;

        foreach (EquipmentCategory category in dict_.Keys)
        {
            SetOnValueChangeAction(dict_[category].Toggle, category);
        }
        camera_ = null;
    }

    private void MoveAnimate(ShowTab showTabId)
    {
        if (showTabId_ == showTabId)
        {
            return;
        }

        bool addLeft = false;
        // The switch is on the page being left. addLeft is always false, so leaving Tab2 fires
        // "Left", hides the left button and shows the right one, and leaving Tab1 does the
        // reverse. The opposite trigger is reset first so a stale one does not fire.
        switch (showTabId_)
        {
        case ShowTab.Tab2:
            animator_.ResetTrigger("Right");
            animator_.SetTrigger("Left");
            btnLeft_.gameObject.SetActive(addLeft);
            btnRight_.gameObject.SetActive(!addLeft);
            break;
        case ShowTab.Tab1:
            animator_.ResetTrigger("Left");
            animator_.SetTrigger("Right");
            btnLeft_.gameObject.SetActive(!addLeft);
            btnRight_.gameObject.SetActive(addLeft);
            break;
        }

        showTabId_ = showTabId;
    }

    public void ProcSameMoveAnimate()
    {
        // This replays the current page with the Direct triggers after clearing the others. For
        // example, on Tab2 it fires DirectRight.
        switch (showTabId_)
        {
        case ShowTab.Tab2:
            animator_.ResetTrigger("Left");
            animator_.ResetTrigger("DirectLeft");
            animator_.SetTrigger("DirectRight");
            break;
        case ShowTab.Tab1:
            animator_.ResetTrigger("Right");
            animator_.ResetTrigger("DirectRight");
            animator_.SetTrigger("DirectLeft");
            break;
        }
    }

    private MenuToggle MakeMenuToggle(Transform root)
    {
        return new MenuToggle(
            root.GetComponent<Toggle>(),
            root.GetComponent<Animator>());
    }

    private void SetOnValueChangeAction(Toggle toggle, EquipmentCategory categoryId)
    {
        toggle.onValueChanged.AddListener((isTrue) => CategoryChangeCallback(isTrue, categoryId));
    }

    private void CategoryChangeCallback(bool isTrue, EquipmentCategory categoryId)
    {
        // Switch-off events from the toggle group are ignored; only the toggle that turned on
        // matters.
        if (!isTrue)
        {
            return;
        }
        // On refusal, the previous category's toggle is turned back on and its "On" animation is
        // replayed, while categoryId_ keeps its old value.
        if (categoryChangeFunc_ != null && !categoryChangeFunc_(categoryId))
        {
            MenuToggle toggle = dict_[categoryId_];
            toggle.IsOn = true;
            toggle.IsOnAnimator.ResetTrigger("Off");
            toggle.IsOnAnimator.SetTrigger("On");
        }
        else
        {
            categoryId_ = categoryId;
        }
    }

    public void RegisterCategoryChangeAction(Func<EquipmentCategory, bool> func)
    {
        categoryChangeFunc_ = func;
    }

    public void UpdateSwipe()
    {
        // Nothing happens on frames where the swipe reports no result.
        if (!swipe_.Update())
        {
            return;
        }

        switch (swipe_.ResultId)
        {
        case MenuEquipmentTableTabSwipe.Result.MoveLeft:
            // The slide sound only plays when the page will actually change. A MoveLeft swipe goes
            // to Tab2, and a MoveRight swipe goes to Tab1.
            if (showTabId_ != ShowTab.Tab2)
            {
                AudioManager.PlaySe(Se.SSlide);
            }
            MoveAnimate(ShowTab.Tab2);
            break;
        case MenuEquipmentTableTabSwipe.Result.MoveRight:
            if (showTabId_ != ShowTab.Tab1)
            {
                AudioManager.PlaySe(Se.SSlide);
            }
            MoveAnimate(ShowTab.Tab1);
            break;
        case MenuEquipmentTableTabSwipe.Result.Toggle:
            OnToggle(showTabId_ == ShowTab.Tab1 ? tab1_ : tab2_, swipe_.PointerPos);
            break;
        }
    }

    private void OnToggle(Transform tab, Vector2 pointerPos)
    {
        // Without a drawing camera, taps are ignored.
        if (camera_ == null)
        {
            return;
        }

        for (int i = 0; i < tab.childCount; i++)
        {
            RectTransform rect = tab.GetChild(i) as RectTransform;
            Vector3 plate = camera_.WorldToScreenPoint(rect.position);
            // The pointer becomes an offset from the toggle's projected screen position and is
            // tested against the toggle's local rect. For example, a rect from (-50,-20) to
            // (50,20) catches a tap 30 pixels right of and 10 below that point.
            Vector2 local = new Vector2(pointerPos.x - plate.x, pointerPos.y - plate.y);
            if (rect.rect.Contains(local))
            {
                Toggle t = rect.GetComponent<Toggle>();
                // Setting isOn goes through the same onValueChanged listener as a direct tap, so
                // the category callback still decides. Only the first child hit is used.
                t.isOn = true;
                break;
            }
        }
    }

    public void SetDrawingCamera(Camera drawCam)
    {
        camera_ = drawCam;
    }
}
