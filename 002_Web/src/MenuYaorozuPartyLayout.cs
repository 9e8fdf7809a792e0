/*
 * Builds the swipeable party plate from the PartyUnitPref prefab and keeps a snapshot of eight
 * parties' members and assists for display. MenuSwipeMove drives the swipe. SetupCallback fills
 * the back plate with the party being swiped to. SwitchCallback makes that party current, swaps
 * the plates and saves the index. The two active callbacks show or hide each plate. Update
 * advances the swipe and moves both plates to its positions. ResetFrontMember rebuilds the current
 * snapshot and the front plate from user data after the party changes.
 */
using UnityEngine;

public class MenuYaorozuPartyLayout
{
    MenuSwipeMove swipeMove_;

    MenuPartyData[] partyData_;

    //--------------------------------
    public MenuYaorozuPartyLayout(Transform parent)
    {
        GameObject prefab = ResourceLoader.Load<GameObject>("UI/Menu/PartyUnitPref", ResourceLoader.DataFolder.Root);
        Object = MenuInstantiateObject.Instantiate(parent, prefab, "PartyUnitPref");
        // The starting party is the current index saved in local data.
        PartyIndex = Singleton<MenuLocalDataUtility>.Instance.GetCurrentPartyIndex();

        Plate = new MenuYaorozuPartyPlate(Object.transform);

        swipeMove_ = new MenuSwipeMove(SetupCallback, SwitchCallback, SetActiveFrontObject, SetActiveBackObject, PartyIndex);
        swipeMove_.Initialize(Object, Plate.FrontPlate.transform.localPosition, Plate.Width);

        // Eight parties, the same count passed to CreatePageSymbol.
        partyData_ = new MenuPartyData[8];
        for (int i = 0; i < partyData_.Length; i++)
        {
            PartyData partyData = Singleton<LoadUserData>.Instance.Data.PartyList[i];
            partyData_[i] = new MenuPartyData();
            partyData_[i].SetMemberData(partyData.YaorozuList[0], partyData.YaorozuList[1], partyData.YaorozuList[2]);
            partyData_[i].SetAssistMemberData(partyData.AssistList[0], partyData.AssistList[1], partyData.AssistList[2]);
        }
        MenuPartyData data = partyData_[PartyIndex];
        Plate.SetupFrontPlate(data.MemberData, data.AssistMemberData);
    }

    //--------------------------------
    public GameObject Object
    {
        get;
        private set;
    }
    public int PartyIndex
    {
        get;
        private set;
    }
    public MenuYaorozuPartyPlate Plate
    {
        get;
        private set;
    }

    //--------------------------------
    public void Update()
    {
        swipeMove_.Update();
        SetPlatePosition();
    }

    void SetPlatePosition()
    {
        Plate.FrontPlate.transform.localPosition = swipeMove_.FrontPosition;
        Plate.BackPlate.transform.localPosition = swipeMove_.BackPosition;
    }

    //--------------------------------
    public int GetSelectIndex()
    {
        return Plate.SelectIndex;
    }

    //-------------------------
    public bool IsLongTap()
    {
        return Plate.IsLongTap;
    }

    //-------------------------
    public void ClearSelectIndex()
    {
        Plate.ClearSelectIndex();
    }

    //-------------------------
    public void ResetFrontMember()
    {
        var data = Singleton<LoadUserData>.Instance.Data.PartyList[PartyIndex];
        var partyData = new MenuPartyData();
        partyData.SetMemberData(data.YaorozuList[0], data.YaorozuList[1], data.YaorozuList[2]);
        partyData.SetAssistMemberData(data.AssistList[0], data.AssistList[1], data.AssistList[2]);
        // Only the current party's snapshot is refreshed; the others keep the values taken at
        // construction.
        partyData_[PartyIndex] = partyData;
        Plate.SetupFrontPlate(partyData.MemberData, partyData.AssistMemberData);
    }

    //-------------------------
    public void SetupPageSymbol(Transform parent)
    {
        swipeMove_.CreatePageSymbol(parent, 8);
    }

    //--------------------------------
    void SetupCallback(int index)
    {
        MenuPartyData data = partyData_[index];
        // The back plate shows the party being swiped to, taken from the snapshots.
        Plate.SetupBackPlate(data.MemberData, data.AssistMemberData);
    }

    //--------------------------------
    void SwitchCallback(int index)
    {
        PartyIndex = index;
        Plate.SwitchFrontToBack();
        // The new index is saved so the next layout starts on this party.
        Singleton<MenuLocalDataUtility>.Instance.SetCurrentPartyIndex(PartyIndex);
    }

    //--------------------------------
    void SetActiveFrontObject(bool isActive)
    {
        Plate.FrontPlate.SetActive(isActive);
    }

    //--------------------------------
    void SetActiveBackObject(bool isActive)
    {
        Plate.BackPlate.SetActive(isActive);
    }
};
