/*
 * Builds the party formation panel. It has an animated root made from a cached prefab, a milestone
 * header that shows the party number, and the party layout placed under the PosUnit child.
 * SetActive plays the in or out animation, toggles the milestone and turns Update on or off. While
 * active, Update advances the layout and refreshes the shown number. PartyIndex is zero-based, so
 * index 0 shows "1". IsSelect latches true once the layout reports a selected slot and stays true
 * until ClearSelect.
 */
using UnityEngine;
using TMPro;
using starling;

public class MenuYaorozuParty
{
    CachedGameObject cacheFrom_ = new CachedGameObject("UI/BattleFormation/BattleFormation");
    CachedGameObject cacheNum_ = new CachedGameObject("UI/_Common/Btn/PartyNumber");

    MenuAnimatorObject animObj_;
	MenuYaorozuPartyLayout layout_;
    MenuMilestone milestone_;

    TextMeshProUGUI partyNumText_;

    bool isActive_;
    bool isSelect_;


    //--------------------------------
    public MenuYaorozuParty(Transform parent)
    {
        animObj_ = new MenuAnimatorObject(parent, cacheFrom_.I, "Formation");
        // Starts at zero scale with Update disabled until SetActive(true) is called.
        animObj_.RootObject.transform.localScale = Vector3.zero;
        isActive_ = false;

        // The milestone is named after the root object with "Milestone" appended.
        milestone_ = new MenuMilestone(parent, Object.name + "Milestone");
        milestone_.Title.text = MixedTextMasterData.GetValue("MenuTitlePartyMake");

        var pos = Object.transform.Find("PosUnit");
        layout_ = new MenuYaorozuPartyLayout(pos);

        var numPref = Milestone.AddGameObject(cacheNum_.I);
        partyNumText_ = numPref.transform.Find("Number").GetComponent<TextMeshProUGUI>();
        partyNumText_.text = (Layout.PartyIndex + 1).ToString();
        // The page symbols go under the PageControll child of the formation object.
        Layout.SetupPageSymbol(Object.transform.Find("PageControll"));
    }

    //--------------------------------
    public GameObject Object
    {
        get { return animObj_.RootObject; }
    }
    public MenuInOutAnimator Animator
    {
        get { return animObj_.Animator; }
    }
    public MenuYaorozuPartyLayout Layout
    {
        get { return layout_; }
    }
    public MenuMilestone Milestone
    {
        get { return milestone_; }
    }
    public bool IsSelect
    {
        get { return isSelect_; }
    }

    //--------------------------------
    public void Update()
    {
        if(!isActive_) {
            return;
        }
        layout_.Update();
        partyNumText_.text = (Layout.PartyIndex + 1).ToString();

        // A select index below 0 means no slot is selected. isSelect_ is never reset here, only by
        // ClearSelect.
        if (layout_.GetSelectIndex() >= 0) {
            isSelect_ = true;
        }
    }

    //--------------------------------
    public void SetActive(bool isActive)
    {
        if (isActive) {
            Animator.In();
            Milestone.SetActive(isActive);
        }
        else {
            Animator.Out();
            Milestone.SetActive(isActive);
        }

        isActive_ = isActive;
    }

    //--------------------------------
    public void ClearSelect()
    {
        isSelect_ = false;
    }
}
