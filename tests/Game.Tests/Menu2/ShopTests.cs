using System.Collections;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The spirit-ball shop against the stand-in servers and the billing stand-in, which answers unpaid.
/// </summary>
[Collection("Engine")]
public class ShopTests : MenuPlayer
{
    public ShopTests(AssetHostFixture host) : base(host)
    {
        Load();
    }

    [Fact]
    public void TheSpiritBallDialogGoesOnFromItsCheckToAnUnpaidPurchaseOnceABirthdayIsRegistered()
    {
        server_.Products.Add("spirit_ball_1");
        // The dialog's prefab is not written: its Start fails to fill the list, and the buy button's listener is called.
        var dialog = new GameObject("ShopDialog").AddComponent<SpiritBallShopDialog>();
        EngineLoop.Step();
        var onPurchase = typeof(SpiritBallShopDialog).GetMethod("OnPurchase", BindingFlags.NonPublic | BindingFlags.Instance);
        onPurchase.Invoke(dialog, new object[] { PurchasingMasterDataBundle.GetData("spirit_ball_1") });
        EngineLoop.RunFrames(30);
        Assert.Empty(Account.Transactions);

        var birthday = new MenuWebUtility<Web.RequestShopRegisterBirthday, Web.ResponseShopRegisterBirthday>();
        Run(birthday.ExecuteCoroutine(new Web.RequestShopRegisterBirthday { year = 1990, month = 4 }));
        onPurchase.Invoke(dialog, new object[] { PurchasingMasterDataBundle.GetData("spirit_ball_1") });
        Assert.True(EngineLoop.RunUntil(() => Account.Transactions.Count == 1));
        EngineLoop.RunFrames(30);
        Assert.Equal(0, (int)Account.PlayerInfo["value_spirit_ball"]);
        Assert.Equal(0, LoadUserData.Player.ValueSpiritBall);
        Object.Destroy(dialog.gameObject);
    }

    [Fact]
    public void TheBoxExpansionSpendsItsCostRowAndRaisesTheEquipmentLimitOnceTheYesIsPressed()
    {
        var cost = SpiritBallCostMasterDataBundle.Load().Single(x => x.type_ == MenuProperty.NeedSpiritBall.ExtendEquipment);
        var dialogs = new GameObject("TopDialogManager").AddComponent<TopDialogManager>();
        // The screen's rows need its prefab; its click runs this coroutine, which uses no state of the screen.
        var extend = typeof(MenuShopBoxExpand).GetMethod("ExtendEquipmentCoroutine", BindingFlags.NonPublic | BindingFlags.Instance);
        dialogs.StartCoroutine((IEnumerator)extend.Invoke(RuntimeHelpers.GetUninitializedObject(typeof(MenuShopBoxExpand)), new object[] { cost.usageOption_, cost.value_ }));
        Assert.True(EngineLoop.RunUntil(() => dialogs.GetComponentInChildren<TopDialog>().IsUse));
        EngineLoop.RunFrames(2);
        dialogs.GetComponentsInChildren<Button>().First(x => x.name == "BtnApply").onClick.Invoke();

        Assert.True(EngineLoop.RunUntil(() => LoadUserData.Player.EquipmentLimit == 100 + cost.usageOption_));
        Assert.Equal(100 + cost.usageOption_, (int)Account.PlayerInfo["equipment_limit"]);
        Assert.Equal(50 - cost.value_, (int)Account.PlayerInfo["free_spirit_ball"]);
        Assert.Equal(50 - cost.value_, LoadUserData.Player.FreeSpiritBall);
        Object.Destroy(dialogs.gameObject);
    }
}
