using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The item box (MenuManager.Scene.Item: the equipment and the material tables) and the equipment change of a
/// character's detail, from the Menu scene's root objects against the stand-in servers and the shipped master data.
/// </summary>
[Collection("Engine")]
public class ItemBoxTests : MenuPlayer
{
    public ItemBoxTests(AssetHostFixture host) : base(host)
    {
        Own(Account, 10001);
        // A katana and three stones, as a quest would have handed them out.
        Account.Save["equipment"].AsArray().Add(new JsonObject { ["id"] = 1, ["equipment_master_id"] = 1, ["ability_id"] = "", ["reinforce_level"] = 0 });
        Account.Save["material"].AsArray().Add(new JsonObject { ["material_master_id"] = 1, ["material_num"] = 3 });
        Load();
        StartMenu(MenuManager.Scene.Yaorozu);
    }

    [Fact]
    public void AnEquipmentIsSold()
    {
        Open(MenuManager.Scene.Item, new MenuOrganizeManager.DeliverParam(MenuOrganizeManager.Mode.EquipmentTable));
        Tap("EquipUnit_Katana_1/Btn");
        Frames(60);
        Tap("EquipmentDetail/ContentSpace/EquipmentSpace/BtnSell");
        Frames(60);
        Tap("SaleConfirmation/Dialog/FooterSpace/BtnSpace/LayoutItem/BtnApply");
        Until(() => Account.Save["equipment"].AsArray().Count == 0);
        Answer(true);
        Assert.Equal(1100, (int)Account.PlayerInfo["zenny"]);
        Assert.Equal(1100, LoadUserData.Player.Zenny);
        Assert.Equal(0, LoadUserData.User.EquipmentList.Count);
        NoExceptions();
    }

    [Fact]
    public void AMaterialIsSold()
    {
        Open(MenuManager.Scene.Item, new MenuOrganizeManager.DeliverParam(MenuOrganizeManager.Mode.ItemTable));
        TurnOn("ToggleBtn/MaterialBtn");
        Frames(30);
        Tap("PosGetItemIcon/ItemIcon");
        Frames(60);
        Tap("MaterialDetail/ContentSpace/MaterialSpace/BtnSell");
        Frames(60);
        Tap("DisposalCountDialog/Dialog/BtnHorizontalLayout/BtnLayout02/Btn");
        // The count dialog sells one stone unless its count is raised.
        Until(() => (int)Account.Save["material"][0]["material_num"] == 2);
        Frames(30);
        Assert.Equal(1030, (int)Account.PlayerInfo["zenny"]);
        Assert.Equal(1030, LoadUserData.Player.Zenny);
        Assert.Equal(2, LoadUserData.User.MaterialList.GetItemOrDefault(1).Count);
        NoExceptions();
    }

    [Fact]
    public void ACharactersEquipmentIsChangedInItsDetail()
    {
        Open(MenuManager.Scene.Yaorozu, new MenuOrganizeManager.DeliverParam(MenuOrganizeManager.Mode.YaorozuTable));
        Tap(Icon(MenuResidentData.YaorozuTable, 10001));
        Frames(30);
        // A busy device: the thread pool is taken while the change screen opens, so the list's sort ends only after
        // the screen is built, while its plates are being made (they wait for the sort).
        var busy = new ManualResetEventSlim();
        for (int i = ThreadPool.ThreadCount + 64; i > 0; i--) { ThreadPool.QueueUserWorkItem(_ => busy.Wait()); }
        Tap("YaorozuDetail/Equip/OpenCanvasGroup/BtnEquipChange");
        busy.Set();
        Thread.Sleep(100);
        Until(() => MenuRoot.Instance.GetComponentsInChildren<Transform>().Any(x => x.name == "EquipUnit_Katana_1"));
        Frames(60);
        // The first slot, then the katana from the list below.
        Tap("Equip01/PosEquipUnit/EquipUnitEmpty/Btn");
        Frames(30);
        Tap("ListLayout/EquipUnit_Katana_1/Btn");
        Until(() => LoadUserData.User.YaorozuList.GetItemOrDefault(10001).Data.EquipmentStatus[0] != null);
        Assert.Equal(1, LoadUserData.User.YaorozuList.GetItemOrDefault(10001).Data.EquipmentStatus[0].UniqueId);
        Assert.Equal(1, (int)Account.Save["yaorozu"].AsArray().First(x => (int)x["id"] == 10001)["equipment_1"]);
        NoExceptions();
    }
}
