using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The gacha screen's load step and draw against the stand-in servers, from the shipped gacha master data.
/// </summary>
[Collection("Engine")]
public class GachaTests : MenuPlayer
{
    public GachaTests(AssetHostFixture host) : base(host)
    {
        Load();
    }

    [Fact]
    public void TheGachaListLoadsItsRollTablesAndATenDrawSpendsTheirPrice()
    {
        var manager = new GameObject("MenuManager").AddComponent<MenuManager>();
        manager.enabled = false;
        Assert.True(MenuManager.LoadStart(MenuManager.Scene.Gacha));
        Assert.True(EngineLoop.RunUntil(() => manager.IsOperate != MenuManager.Operate.Running));
        var gacha = ((MenuGachaManager.DeliverParam)manager.DeliverObject).materialList_.GetDataOrDefault(1);
        var ten = gacha.TenShotGacha();
        Assert.Equal(50, ten.priceData_.NeedMain);
        Assert.Equal(ItemType.SpiritBall, ten.priceData_.UsePriceItemType);

        var webOp = new MenuWebUtility<Web.RequestGachaOpen, Web.ResponseGachaOpen>();
        Run(webOp.ExecuteCoroutine(new Web.RequestGachaOpen { consumed_material_type = ten.priceData_.UsePriceItemType.ToString(), gacha_id = ten.masterData_.GachaId, gacha_roll_table_master_id = ten.masterData_.Id }));
        Assert.Equal(10, webOp.Response.rewards.yaorozus.Count);
        Assert.Equal(50, webOp.Response.consumed_materials.Single().consume_num);
        Load();
        Assert.Equal(0, LoadUserData.Player.FreeSpiritBall);
        Assert.Equal(10, Account.Save["yaorozu"].AsArray().Sum(x => (int)x["stock"]));
        Assert.True(LoadUserData.User.YaorozuList.Exists(webOp.Response.rewards.yaorozus[0].id));
        Object.Destroy(manager.gameObject);
    }
}
