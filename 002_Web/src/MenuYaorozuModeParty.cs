/*
 * Party editing mode, run as a state machine over Party, Detail, YaorozuTable and
 * AssistCharacterTable. Update dispatches on the current state each frame. In Party it starts
 * UpdateParty as a coroutine, which reads the selected slot from the party layout: a long tap goes
 * to a detail view and a plain tap goes to the matching selection table. SetSequenceId is the only
 * place the state changes, and it also rebinds the back button for the new state. detailBackId_
 * records which state to return to when the detail view closes.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

//-----------------------
// パーティー.
//-----------------------
public class MenuYaorozuModeParty : MenuItemModeBase
{
    /// <summary>
    /// Each state gets its own back-button binding in SetSequenceId; Detail gets none.
    /// </summary>
    enum Sequence
    {
        Party,
        Detail,
        YaorozuTable,
        AssistCharacterTable,
    }
    //---------------
	MenuYaorozuParty party_;
    MenuYaorozuPartyYaorozuTable yaorozuTable_;
    MenuYaorozuPartyAssistCharacterTable assistTable_;
    MenuAssistCharacterDetail assistDetail_;
    Sequence seqId_;
    /// <summary>
    /// Holds Party or YaorozuTable, whichever was active when a yaorozu detail was opened;
    /// ProcEndDetail switches back to it.
    /// </summary>
    Sequence detailBackId_;
    /// <summary>
    /// True while ProcInitialize or UpdateParty runs. Update returns early during that time, so a
    /// second UpdateParty is not started on top of the first.
    /// </summary>
    bool isDoCoroutine_;

    //--------------------------------
    public MenuYaorozuModeParty(Transform parent)
        : base(parent)
    {
        isDoCoroutine_ = false;
    }

    //--------------------------------
    protected override IEnumerator ProcInitialize()
    {
        
        MenuTutorialImage.Type typeId = MenuTutorialImage.Type.Party;
        // The party tutorial image is shown only until local data records it as viewed.
        if (!Singleton<MenuLocalDataUtility>.Instance.IsViewedTutorial(typeId))
        {
            MenuTutorialImage tutorial = MenuTutorialImage.GetTutorialImage(parent_.gameObject);
            tutorial.Show(typeId);
        }

        isDoCoroutine_ = true;

        // One assist detail component serves both a long tap on a party assist slot and a long tap
        // inside the assist table.
        assistDetail_ = parent_.gameObject.AddComponent<MenuAssistCharacterDetail>();
        assistDetail_.Initialize();

        party_ = new MenuYaorozuParty(parent_);
        party_.SetActive(true);

        // The select tables inside these objects are built later by SetupTable. The callbacks
        // refresh the front plate and return to Party after a successful web update.
        yaorozuTable_ = new MenuYaorozuPartyYaorozuTable(
            parent_
            , YaorozuTableWebOpCallback
        );

        assistTable_ = new MenuYaorozuPartyAssistCharacterTable(
            parent_,
            AssistCharacterTableWebOpCallback
            );

        // Registers this mode's own back action.
        SetSequenceId(Sequence.Party);

        isDoCoroutine_ = false;
        yield return null;
    }

    public override void Update()
    {
        if (isDoCoroutine_) {
            return;
        }

        var detail = SingletonBehaviour<MenuManager>.Instance.YaorozuDetail;
        switch (seqId_) {
            case Sequence.Party:
                // Each frame in Party with no coroutine running adds a component that runs
                // UpdateParty; the coroutine sets isDoCoroutine_ as it starts.
                var core = parent_.gameObject.AddComponent<MenuCoroutineComponent>();
                core.SetCoroutine(
                    new MenuCoroutineFunc(UpdateParty)
                );
                break;

            case Sequence.Detail:
                // Scrolling on both select tables stays disabled while the detail is open. When
                // the detail reports back, scrolling is restored and ProcEndDetail returns to
                // detailBackId_.
                SetEnableScrollRect(false);
                if (detail != null && detail.IsBack) {
                    SetEnableScrollRect(true);
                    detail.ClearBackFlag();
                    ProcEndDetail();
                }
                break;

            case Sequence.YaorozuTable:
                yaorozuTable_.Update();
                // A long tap in the yaorozu table hides the table, opens the detail for that entry
                // and records YaorozuTable as the return state. The selection is then cleared so
                // the next frame does not repeat it.
                if(yaorozuTable_.SelectTable.IsLongTap) {
                    var selectTable = yaorozuTable_.SelectTable;
                    selectTable.SetActive(false);
                    SetupYaorozuDetail(selectTable.SelectInfo.CharacterData);
                    detailBackId_ = seqId_;
                    SetSequenceId(Sequence.Detail);
                    selectTable.ClearSelectInfo();
                    selectTable.ClearSelect();
                }
                break;

            case Sequence.AssistCharacterTable:
                assistTable_.Update();
                // A long tap in the assist table opens the assist detail panel on top without
                // changing state. Clearing the selection and the button prevents the panel from
                // reopening every frame.
                if (assistTable_.IsLongTap) {
                    assistDetail_.SetAssistCharacterData(assistTable_.SelectData);
                    assistDetail_.SetActive(true);
                    assistTable_.ClearSelectData();
                    assistTable_.SelectTable.BtnCtrl.ClearSelect();
                }
                break;
        }
    }

    public IEnumerator UpdateParty()
    {
        isDoCoroutine_ = true;
        party_.Update();
        if (party_.IsSelect) {

            // The same slot index reads both the member list and the assist list.
            // Plate.IsAssistCharacter decides which of the two entries the tap is about.
            PartyData partyList = Singleton<LoadUserData>.Instance.Data.PartyList[party_.Layout.PartyIndex];
            MenuCharacterData memberData = partyList.YaorozuList[party_.Layout.GetSelectIndex()];
            MenuAssistCharacterData assistData = partyList.AssistList[party_.Layout.GetSelectIndex()];
            // On a long tap an empty slot, whose data is null, opens nothing.
            if (party_.Layout.IsLongTap()) {

                if(party_.Layout.Plate.IsAssistCharacter) {
                    if(assistData != null) {
                        assistDetail_.SetAssistCharacterData(assistData);
                        assistDetail_.SetActive(true);
                        party_.Layout.ClearSelectIndex();
                    }
                }
                else {
                    if(memberData != null)
                    {
                        party_.Layout.ClearSelectIndex();
                        party_.SetActive(false);
                        SetupYaorozuDetail(memberData);
                        detailBackId_ = seqId_;
                        SetSequenceId(Sequence.Detail);
                    }
                }

            }
            else {

                // A tap on an assist slot switches to the assist table. OK is enabled only when
                // the slot already holds an assist character, because OK with nothing picked sends
                // an empty slot.
                if(party_.Layout.Plate.IsAssistCharacter) {
                    party_.SetActive(false);
                    assistTable_.SetupTable(party_);
                    var selectTable = assistTable_.SelectTable;
                    selectTable.BtnCtrl.UseOkButton(assistData != null);
                    selectTable.SetActive(true);
                    SetSequenceId(Sequence.AssistCharacterTable);
                }
                else {
                    // サリー中はパーティから外す事はできない.
                    if(memberData != null && memberData.InSally) {
                        // The coroutine waits for the dialog to close, then stays in Party.
                        // Re-setting Party also rebinds the back button, and clearing the slot
                        // keeps it from being handled again.
                        MenuCommonDialog.ShowSelectSallyMember();
                        yield return new WaitWhile(() => MenuCommonDialog.IsShowing);

                        SetSequenceId(Sequence.Party);
                        party_.Layout.ClearSelectIndex();
                    }
                    else {
                        party_.SetActive(false);
                        yaorozuTable_.SetupTable(party_);
                        var selectTable = yaorozuTable_.SelectTable;
                        // OK is enabled only for a filled slot, matching the assist path.
                        selectTable.BtnCtrl.UseOkButton(memberData != null);
                        selectTable.SetActive(true);
                        SetSequenceId(Sequence.YaorozuTable);
                    }
                }

            }
            // isSelect_ stays latched in MenuYaorozuParty until it is cleared here, whatever
            // branch ran.
            party_.ClearSelect();
        }
        isDoCoroutine_ = false;
        yield return null;
    }

    //--------------------------------
    void ProcEndDetail()
    {
        // If the detail is already gone, nothing changes and the state stays Detail.
        var detail = SingletonBehaviour<MenuManager>.Instance.YaorozuDetail;
        if (detail == null) {
            return;
        }

        // なんかプレートがおかしくなりうる.
        party_.Layout.ResetFrontMember();

        MenuRoot.HeaderFooter.SetActive(true);
        detail.SetActive(false);

        // Restoring the state also restores that state's back-button binding.
        SetSequenceId(detailBackId_);
        switch (seqId_) {
            case Sequence.Party:
                party_.SetActive(true);
                break;

            case Sequence.YaorozuTable:
                yaorozuTable_.SelectTable.SetActive(true);
                break;
        }

        // SetSequenceId()の後で必要.
        SingletonBehaviour<MenuManager>.Instance.DestroyYaorozuDetail();
    }

    //--------------------------------
    public override IEnumerator FadeIn()
    {
        // Waits for ProcInitialize to create party_ before touching it.
        yield return new WaitWhile(() => { return party_ == null; });
        party_.SetActive(true);

        var animator = party_.Animator;
        yield return new WaitWhile(() => { return !animator.IsName(0, "Show"); });
    }
    public override IEnumerator FadeOut()
    {
        yield return new WaitWhile(() => { return party_ == null; });
        party_.SetActive(false);

        var animator = party_.Animator;
        yield return new WaitWhile(() => { return !animator.IsName(0, "Hide"); });
    }

    //-------------------------
    void YaorozuTable2Party()
    {
        // Back action for the YaorozuTable state. The party layout's select index must be cleared
        // as well. Otherwise MenuYaorozuParty.Update would set IsSelect again next frame and
        // UpdateParty would reopen a table.
        var selectTable = yaorozuTable_.SelectTable;
        selectTable.ClearSelect();
        party_.Layout.ClearSelectIndex();
        selectTable.ClearSelectInfo();
        selectTable.SetActive(false);
        party_.SetActive(true);
        SetSequenceId(Sequence.Party);
    }
    void AssistCharacterTable2Party()
    {
        // Back action for the AssistCharacterTable state; it clears selection the same way as
        // YaorozuTable2Party.
        var selectTable = assistTable_.SelectTable;
        selectTable.BtnCtrl.ClearSelect();
        party_.Layout.ClearSelectIndex();
        assistTable_.ClearSelectData();
        selectTable.SetActive(false);
        party_.SetActive(true);
        SetSequenceId(Sequence.Party);
    }

    //-------------------------
    void SetSaveData(MenuProperty.SortType type)
    {
        Singleton<MenuLocalDataUtility>.Instance.SetSortType(MenuLocalDataUtility.Sort.PartyEdit, type);
    }

    //-------------------------
    void SetSequenceId(Sequence seqId)
    {
        // The default branch covers Detail. With no back action bound, the detail is closed
        // through its IsBack flag instead.
        seqId_ = seqId;

        switch (seqId_)
        {
            case Sequence.Party:
                MenuManager.RegisterBackButtonAction(action_);
                break;

            case Sequence.YaorozuTable:
                MenuManager.RegisterBackButtonAction(YaorozuTable2Party);
                break;

            case Sequence.AssistCharacterTable:
                MenuManager.RegisterBackButtonAction(AssistCharacterTable2Party);
                break;

            default:
                MenuManager.RegisterBackButtonAction(null);
                break;
        }
    }
    void SetupYaorozuDetail(MenuCharacterData characterData)
    {
        // Reuses a detail that already exists; otherwise creates one in Default mode. The data is
        // loaded and the detail shown either way.
        var detail = SingletonBehaviour<MenuManager>.Instance.YaorozuDetail;
        if (detail == null) {
            detail = SingletonBehaviour<MenuManager>.Instance.CreateYaorozuDetail();
            detail.Initialize(MenuYaorozuDetail.Mode.Default);
        }
        detail.SetYaorozuData(characterData);
        detail.SetActive(true);
    }
    void YaorozuTableWebOpCallback()
    {
        // Runs after the table's web update succeeds. The front plate is rebuilt from the updated
        // user data before the screen returns to the party.
        party_.Layout.ResetFrontMember();
        YaorozuTable2Party();
    }
    void AssistCharacterTableWebOpCallback()
    {
        party_.Layout.ResetFrontMember();
        AssistCharacterTable2Party();
    }

    void SetEnableScrollRect(bool isEnable)
    {
        // Each select table stays null until its SetupTable is first called, so each one is
        // checked.
        var yaorozuSelectTable = yaorozuTable_.SelectTable;
        if (yaorozuSelectTable != null)
        {
            yaorozuSelectTable.SetEnableScrollRect(isEnable);
        }

        var assistCharacterTable = assistTable_.SelectTable;
        if (assistCharacterTable != null)
        {
            assistCharacterTable.SetEnableScrollRect(isEnable);
        }
    }
}
