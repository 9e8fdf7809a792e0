using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The party screen (MenuManager.Scene.Yaorozu), from the Menu scene's root objects against the stand-in servers.
/// </summary>
[Collection("Engine")]
public class PartyTests : MenuPlayer
{
    public PartyTests(AssetHostFixture host) : base(host)
    {
        Own(Account, 10001);
        Own(Account, 10002);
        Load();
    }

    [Fact]
    public void ACharacterChosenForAPlaceIsSavedInTheParty()
    {
        StartMenu(MenuManager.Scene.Yaorozu);
        // The second place (a new account's 10003) opens the box's select table; 10002 is chosen and applied.
        Tap("Unit00/Layout/Unit2/Body/YaorozuIcon/PosCharaIcon/CharaIcon/CharaIcon");
        Frames(30);
        Tap(Icon(MenuResidentData.YaorozuParty, 10002));
        Until(() => LoadUserData.User.PartyList[0].YaorozuList[1].Data.MasterId == 10002);
        Assert.Equal(10002, LoadUserData.User.PartyList[0].YaorozuList[1].Data.MasterId);
        Assert.Equal(10002, (int)Account.Save["yaorozu_party"].AsArray().First(x => (int)x["party_id"] == 1 && (int)x["yaorozu_num"] == 2)["yaorozu_id"]);
        NoExceptions();
    }

    [Fact]
    public void AShortSwipeAfterATapOnTheShownPartysDotSnapsBack()
    {
        StartMenu(MenuManager.Scene.Yaorozu);
        var unit = MenuRoot.Instance.GetComponentInChildren<MenuSwipeComponent>();
        unit.transform.parent.parent.Find("PageControll/Page0").GetComponent<MenuClickComponent>().OnPointerClick(null);
        // A slow nudge toward the next party, let go.
        var pointer = new UnityEngine.EventSystems.PointerEventData(null) { position = new Vector2(100f, 100f) };
        unit.OnPointerDown(pointer);
        for (int i = 0; i < 30; i++)
        {
            pointer.position -= new Vector2(1f, 0f);
            Frames(1);
        }
        unit.OnPointerUp(pointer);
        Frames(90);
        Assert.Equal(0, Singleton<MenuLocalDataUtility>.Instance.GetCurrentPartyIndex());
        NoExceptions();
    }
}
