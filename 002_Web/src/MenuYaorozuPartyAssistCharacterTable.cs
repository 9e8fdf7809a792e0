/*
 * Assist character picker for one slot of a party, opened from the party screen. SetupTable builds
 * the table once and then marks entries already in the current party. A click records the entry
 * and sets the OK selection. A press only records it and raises IsLongTap for the owner to show a
 * detail. When OK is selected, Update starts UpdateCoroutine. It sends a three-slot request
 * holding the picked master id, or 0 to empty the slot. On success it writes the slots back into
 * the party data and runs the success callback.
 */
using System.Collections;

public class MenuYaorozuPartyAssistCharacterTable
{
    UnityEngine.Transform parent_;
    MenuAssistCharacterTable table_;
    MenuYaorozuParty party_;
    System.Action webOpSuccessAction_;
    AssistCharacterData selectData_;

    /// <summary>
    /// Sends the party's three assist slots to the server and reports Complete on success.
    /// </summary>
    MenuWebUtility<Web.RequestAssistCharacterPartyUpdate, Web.ResponseAssistCharacterPartyUpdate> webOp_;

    /// <summary>
    /// True while UpdateCoroutine runs; Update does nothing until it ends.
    /// </summary>
    bool isDoCoroutine_;
    //--------------------------------
    public MenuYaorozuPartyAssistCharacterTable(UnityEngine.Transform parent, System.Action webOpSuccessAction)
    {
        parent_ = parent;
        table_ = null;
        party_ = null;

        isDoCoroutine_ = false;
        IsLongTap = false;
        webOp_ = new MenuWebUtility<Web.RequestAssistCharacterPartyUpdate, Web.ResponseAssistCharacterPartyUpdate>();
        webOpSuccessAction_ = webOpSuccessAction;
    }

    //--------------------------------
    public MenuAssistCharacterTable SelectTable
    {
        get { return table_; }
    }
    public AssistCharacterData SelectData
    {
        get { return selectData_; }
    }
    public bool IsLongTap
    {
        get;
        private set;
    }

    //--------------------------------
    public void SetupTable(MenuYaorozuParty party)
    {
        if(table_ == null) {
            table_ = new MenuAssistCharacterTable();
            table_.Initialize(
                parent_,
                ClickActionCallback,
                PressActionCallback
                );

            table_.Title.text = MixedTextMasterData.GetValue("MenuTitleAssistCharacterSelect");

            // party_ is kept from the first call; later calls reuse that panel.
            party_ = party;

            // OK is relabelled because, with nothing picked, OK sends 0 for the slot and empties
            // it.
            table_.BtnCtrl.SetOkText("外す");
            table_.BtnCtrl.UseCancelButton(false);
        }

        // Runs on every open so the party marks match the party index current at that moment.
        SetSelectPartyIndex(party_.Layout.PartyIndex);
    }

    //--------------------------------
    public void Update()
    {
        if (isDoCoroutine_) {
            return;
        }

        // While a long tap waits, OK is not processed; the owner ends the wait with
        // ClearSelectData.
        if(IsLongTap) {
            return;
        }

        MenuSelectTableBtnCtrl.Select select = table_.BtnCtrl.IsSelect;
        switch (select) {
            case MenuSelectTableBtnCtrl.Select.Ok:
                {
                    var core = parent_.gameObject.AddComponent<MenuCoroutineComponent>();
                    core.SetCoroutine(
                        new MenuCoroutineFunc(UpdateCoroutine)
                    );
                    break;
                }
            case MenuSelectTableBtnCtrl.Select.Cancel: {

                    table_.BtnCtrl.ClearSelect();
                    break; }
        }
    }

    //--------------------------------
    System.Collections.IEnumerator UpdateCoroutine()
    {
        isDoCoroutine_ = true;

        // The party and slot are read before the request so the same values are used when the
        // result is written back.
        var partyData = Singleton<LoadUserData>.Instance.Data.PartyList[party_.Layout.PartyIndex];
        int slotIndex = party_.Layout.GetSelectIndex();

        // The master id of the picked character, or 0 when nothing is picked, meaning remove.
        int characterUId = 0;
        if(selectData_ != null) {
            characterUId = selectData_.MasterData.Id;
        }
        ClearSelectData();

        Web.RequestAssistCharacterPartyUpdate.PartyMember[] webReqList =
            MakeWebPartyMember(partyData, slotIndex, characterUId);

        var request = new Web.RequestAssistCharacterPartyUpdate
        {
            party_id = partyData.UniqueId,
            party_member = webReqList
        };
        yield return webOp_.ExecuteCoroutine(request);

        if (webOp_.Result == MenuWebUtility<Web.RequestAssistCharacterPartyUpdate, Web.ResponseAssistCharacterPartyUpdate>.ResultId.Complete)
        {
            foreach (var webper in webReqList)
            {
                // The request numbers slots from 1 and the party data from 0; for example
                // assist_character_index 2 is written to slot 1.
                int slot = webper.assist_character_index - 1;
                var data = LoadUserData.User.AssistCharacterList.GetItemOrDefault(webper.assist_character_master_id);

                partyData.Set(data, slot);
            }

            // The success callback runs only when the request completed.
            if(webOpSuccessAction_ != null) {
                webOpSuccessAction_();
            }
        }
        ClearSelectData();

        // Clearing OK stops Update from starting another request next frame.
        table_.BtnCtrl.ClearSelect();

        isDoCoroutine_ = false;
        yield break;
    }

    Web.RequestAssistCharacterPartyUpdate.PartyMember[] MakeWebPartyMember(PartyData partyData,int slotIndex, int characterUId)
    {
        // Starts from the party's current assist ids, with 0 for each empty slot.
        int[] tmpIdList = new int[3];

        for(int i = 0; i < partyData.AssistList.Length; i++) {
            var data = partyData.AssistList[i];

            if(data == null) {
                tmpIdList[i] = 0;   // デフォルト
                continue;
            }
            tmpIdList[i] = data.Data.MasterData.Id;
        }

        // Example: current ids [5,7,0] and character 7 picked for slot 0. The duplicate at index 1
        // becomes 0, then slot 0 gets 7, giving [7,0,0]. The character moves instead of appearing
        // twice.
        if(characterUId != 0) {
            // キャラクターの重複がないかどうか.
            int dupIndex = tmpIdList.FindIndex(characterUId);
            if(dupIndex != -1) {
                tmpIdList[dupIndex] = 0;
            }
        }

        tmpIdList[slotIndex] = characterUId;

        // All three slots are sent every time, including the unchanged ones.
        Web.RequestAssistCharacterPartyUpdate.PartyMember[] ret = new Web.RequestAssistCharacterPartyUpdate.PartyMember[3];
        ret[0] = new Web.RequestAssistCharacterPartyUpdate.PartyMember
        {
            assist_character_index = 1,
            assist_character_master_id = tmpIdList[0]
        };

        ret[1] = new Web.RequestAssistCharacterPartyUpdate.PartyMember
        {
            assist_character_index = 2,
            assist_character_master_id = tmpIdList[1]
        };

        ret[2] = new Web.RequestAssistCharacterPartyUpdate.PartyMember
        {
            assist_character_index = 3,
            assist_character_master_id = tmpIdList[2]
        };

        return ret;
    }

    //--------------------------------
    void SetSaveData(MenuProperty.SortType type)
    {
        Singleton<MenuLocalDataUtility>.Instance.SetSortType(MenuLocalDataUtility.Sort.PartyEdit, type);
    }

    void SetSelectPartyIndex(int selectPartyIndex)
    {
        // A negative index leaves partyData null, so every party sign is hidden.
        PartyData partyData = null;
        if(selectPartyIndex >= 0) {
            partyData = LoadUserData.User.PartyList[selectPartyIndex];
        }

        table_.Control.InfoList.ForEach(assistInfo => {

            int index = -1;
            if(partyData != null) {
                index = partyData.AssistList.FindIndex(assistData => {
                    if(assistData == null) {
                        return false;
                    }

                    // Entries are matched by master id, and empty party slots never match.
                    return assistData.Data.MasterData.Id == assistInfo.Data.Data.MasterData.Id;
                });
            }

            var assistIcon = assistInfo.AttachObject.GetComponent<MenuAssistCharacterIcon>();
            assistIcon.PartySign.SetActive(index >= 0);
        });
    }

    void ClickActionCallback(MenuDataAttachObject<MenuAssistCharacterData> assistInfo)
    {
        // A click picks the entry and selects OK at once, so the next Update sends it.
        selectData_ = assistInfo.Data.Data;
        table_.BtnCtrl.SetOk();
        IsLongTap = false;
    }

    void PressActionCallback(MenuDataAttachObject<MenuAssistCharacterData> assistInfo)
    {
        selectData_ = assistInfo.Data.Data;
        // A press records the entry but does not select OK; it only raises IsLongTap.
        IsLongTap = true;
    }

    public void ClearSelectData()
    {
        selectData_ = null;
        IsLongTap = false;
    }
}
