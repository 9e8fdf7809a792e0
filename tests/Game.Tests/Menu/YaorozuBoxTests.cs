using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The yaorozu box (MenuManager.Scene.Yaorozu in its table mode) and its character detail, from the Menu scene's root
/// objects against the stand-in servers and the shipped enhance table.
/// </summary>
[Collection("Engine")]
public class YaorozuBoxTests : MenuPlayer
{
    public YaorozuBoxTests(AssetHostFixture host) : base(host)
    {
        Own(Account, 10001);
        Own(Account, 10002);
        Own(Account, 10003);
        // Two first ranks' stones, as a quest would have paid them.
        Account.Save["material"].AsArray().Add(new System.Text.Json.Nodes.JsonObject { ["material_master_id"] = 1, ["material_num"] = 3 });
        Load();
        StartMenu(MenuManager.Scene.Yaorozu);
        Open(MenuManager.Scene.Yaorozu, new MenuOrganizeManager.DeliverParam(MenuOrganizeManager.Mode.YaorozuTable));
    }

    [Fact]
    public void TwoCharactersAreEnhancedTillTheStonesRunShort()
    {
        // The box's icons show their characters' pictures.
        Until(() => IconPicture(10002) != null && IconPicture(10003) != null);
        // 10002 and 10003 rank up by their table (ENH02): the rank's stone each, as the window takes it; no zenny.
        Enhance(10002);
        Enhance(10003);
        Assert.Equal(new[] { 0, 1, 1 }, Account.Save["yaorozu"].AsArray().OrderBy(x => (int)x["id"]).Select(x => (int)x["material_enhance_rank"]));
        // A new account's 1000 zenny, untouched on both sides.
        Assert.Equal(1000, (int)Account.PlayerInfo["zenny"]);
        Assert.Equal(LoadUserData.Player.Zenny, (int)Account.PlayerInfo["zenny"]);
        Assert.Equal(1, (int)Account.Save["material"][0]["material_num"]);
        Assert.Equal(LoadUserData.User.MaterialList.GetItemOrDefault(1).Count, (int)Account.Save["material"][0]["material_num"]);
        Assert.Equal(1, LoadUserData.User.YaorozuList.GetItemOrDefault(10003).Data.EnhancedRank);

        // The next rank takes two stones: the server refuses it, and its error dialog is closed.
        Enhance(10002, true);
        Assert.Equal(1, (int)Account.Save["yaorozu"].AsArray().First(x => (int)x["id"] == 10002)["material_enhance_rank"]);
        Assert.Equal(1, LoadUserData.User.YaorozuList.GetItemOrDefault(10002).Data.EnhancedRank);
        NoExceptions();
    }

    [Fact]
    public void ACharacterPickedWithALongPressIsSold()
    {
        LongTap(Icon(MenuResidentData.YaorozuTable, 10001));
        Tap("BtnSpace/BtnOk");
        Frames(60);
        Tap("DisposalDialog/Dialog/BtnHorizontalLayout/BtnLayout02/Btn");
        Until(() => !LoadUserData.User.YaorozuList.Exists(10001));
        Assert.Equal(new[] { 10002, 10003 }, Account.Save["yaorozu"].AsArray().Select(x => (int)x["id"]).Order());
        Frames(60);
        NoExceptions();
    }

    /// <summary>The picture on a character's icon in the box (its IconMask/Icon).</summary>
    static Sprite IconPicture(int yaorozuId)
    {
        var icon = MenuRoot.Instance.GetComponentsInChildren<Transform>().First(x => x.name == Icon(MenuResidentData.YaorozuTable, yaorozuId).Split('/')[1]);
        return icon.GetComponentsInChildren<Image>().First(x => x.name == "Icon" && x.transform.parent.name == "IconMask").sprite;
    }

    /// <summary>A character's detail from the box, its enhance window, its apply and the confirmation; back to the box.</summary>
    void Enhance(int yaorozuId, bool refused = false)
    {
        Tap(Icon(MenuResidentData.YaorozuTable, yaorozuId));
        Frames(30);
        Tap("YaorozuDetail/MaterialCompound");
        Frames(30);
        Tap("MaterialCompoundWindow/BtnApply");
        Answer(true);
        if (refused)
        {
            Answer(true);
        }
        Frames(60);
        // Back closes the enhance window, then the detail.
        Tap("YaorozuDetail/BtnBack");
        Frames(60);
        Tap("YaorozuDetail/BtnBack");
        Frames(60);
    }
}
