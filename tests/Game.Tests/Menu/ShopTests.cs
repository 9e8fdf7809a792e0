using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop screen (MenuManager.Scene.Shop), from the Menu scene's root objects against the stand-in servers and the
/// billing stand-in, which answers unpaid.
/// </summary>
[Collection("Engine")]
public class ShopTests : MenuPlayer
{
    public ShopTests(AssetHostFixture host) : base(host)
    {
        Load();
        StartMenu(MenuManager.Scene.Yaorozu);
    }

    [Fact]
    public void TheShopListsItsProductsAndAPurchaseEndsUnpaidOnceABirthdayIsRegistered()
    {
        server_.Products.Add("spirit_ball_1");
        Open(MenuManager.Scene.Shop, new MenuShopManager.DeliverParam(MenuShopManager.Type.SpiritBall));

        // No birthday yet: the age check asks for one first.
        var fields = MenuRoot.Instance.GetComponentsInChildren<TMPro.TMP_InputField>();
        fields.First(x => x.name == "InputYears").text = "1990";
        fields.First(x => x.name == "InputMonth").text = "4";
        Tap("ShopAgeVerification/Dialog/FooterSpace/BtnSpace/BtnLayout01/BtnApply");
        Until(() => Account.BirthYear == 1990);

        // The shipped product, listed as the server sells it; the billing stand-in leaves it unpaid.
        Tap("UnitSpiritBall1/Btn");
        Until(() => Account.Transactions.Count == 1);
        Answer(true);
        Assert.Equal(0, (int)Account.PlayerInfo["value_spirit_ball"]);
        Assert.Equal(0, LoadUserData.Player.ValueSpiritBall);
        NoExceptions();
    }

    [Fact]
    public void TheBoxExpansionSpendsItsCostRowAndRaisesTheEquipmentLimitOnceTheYesIsPressed()
    {
        var cost = SpiritBallCostMasterDataBundle.Load().Single(x => x.type_ == MenuProperty.NeedSpiritBall.ExtendEquipment);
        Open(MenuManager.Scene.Shop, new MenuShopManager.DeliverParam(MenuShopManager.Type.BoxExpond));
        Tap("UnitExtension" + cost.id_ + "/Btn");
        Answer(true);

        Until(() => LoadUserData.Player.EquipmentLimit == 100 + cost.usageOption_);
        Assert.Equal(100 + cost.usageOption_, (int)Account.PlayerInfo["equipment_limit"]);
        Assert.Equal(50 - cost.value_, (int)Account.PlayerInfo["free_spirit_ball"]);
        Assert.Equal(50 - cost.value_, LoadUserData.Player.FreeSpiritBall);
        Answer(true);
        NoExceptions();
    }
}
