/*
 * Menu mode that shows the assist character table and opens a detail panel for the tapped entry.
 * ProcInitialize creates the detail component first and then the table, passing ClickCallback for
 * both table callbacks, so a tap and a press both open the detail. Update turns table scrolling
 * off while the detail is active. FadeIn and FadeOut wait until the table exists, toggle it, and
 * then wait for the animator to reach Show or Hide on layer 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuYaorozuModeAssistCharacterTable : MenuItemModeBase
{
    MenuAssistCharacterTable table_;
    MenuAssistCharacterDetail detail_;
    //--------------------------------
    public MenuYaorozuModeAssistCharacterTable(Transform parent)
        : base(parent)
    {
    }

    //--------------------------------
    protected override IEnumerator ProcInitialize()
    {
        detail_ = parent_.gameObject.AddComponent<MenuAssistCharacterDetail>();
        detail_.Initialize();

        table_ = new MenuAssistCharacterTable();
        table_.Initialize(
            parent_,
            ClickCallback,
            ClickCallback
            );
        table_.SetActive(true);

        MenuManager.RegisterBackButtonAction(action_);

        table_.Title.text = MixedTextMasterData.GetValue("MenuTitleAssistCharacterTable");
        // Both table buttons are hidden; this mode only browses entries.
        table_.BtnCtrl.UseCancelButton(false);
        table_.BtnCtrl.UseOkButton(false);

        yield return null;
    }

    public override void Update()
    {
        // Scrolling stays off while the detail panel is open and comes back once it closes.
        table_.SetEnableScrollRect(!detail_.IsActive);
    }

    public override IEnumerator FadeIn()
    {
        yield return new WaitWhile(() => { return table_ == null; });
        table_.SetActive(true);

        var animator = table_.Animator;
        yield return new WaitWhile(() => { return !animator.IsName(0, "Show"); });
    }
    public override IEnumerator FadeOut()
    {
        yield return new WaitWhile(() => { return table_ == null; });
        table_.SetActive(false);

        var animator = table_.Animator;
        yield return new WaitWhile(() => { return !animator.IsName(0, "Hide"); });
    }

    //--------------------------------
    void ClickCallback(MenuDataAttachObject<MenuAssistCharacterData> info)
    {
        detail_.SetAssistCharacterData(info.Data);
        detail_.SetActive(true);
    }
}
