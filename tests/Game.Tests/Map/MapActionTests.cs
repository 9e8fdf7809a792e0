using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The shipped quest 1003's points, one of each single-player action type, each tapped on the map and run through
/// MapActionExecuter and MapAction.Play to its result on the client and the stand-in server (the set-up of QuestFlowTests).
/// </summary>
[Collection("Engine")]
public class MapActionTests : IDisposable
{
    readonly QuestFlowTests quest_;

    public MapActionTests(AssetHostFixture host)
    {
        quest_ = new QuestFlowTests(host);
        // The party's third place holds 10002, whose map ability (ABM0009) lowers fees by 20 %.
        MenuPlayer.Own(quest_.account_, 10002);
        quest_.account_.Save["yaorozu_party"][2]["yaorozu_id"] = 10002;
        AssetHostFixture.Run(Singleton<LoadUserData>.Instance.Load());
        QuestFlowTests.Begin(QuestFlowTests.Sally(1003));
        QuestFlowTests.ScenarioSceneContent();
        QuestFlowTests.UntilMovable();
    }

    public void Dispose()
    {
        quest_.Dispose();
    }

    int Zenny { get { return (int)quest_.account_.PlayerInfo["zenny"]; } }

    /// <summary>The player walks to the first point of the type and taps its icon.</summary>
    static MapAction Tap(MapActionPointType type)
    {
        return QuestFlowTests.TapPoint(ActionPointManager.Instance.GetActionPoints().First(p => p.ActionData.MasterData.type_ == type));
    }

    /// <summary>
    /// Runs the action to its end; each frame the player taps what <paramref name="press"/> names when it shows, else the
    /// screen. Then the player walks on: the map moves again.
    /// </summary>
    internal static void PlayOut(Func<Button> press)
    {
        Assert.True(EngineLoop.RunUntil(() =>
        {
            var button = press();
            if (button != null && button.gameObject.activeInHierarchy && button.interactable) { button.onClick.Invoke(); }
            else if (Time.frameCount % 2 == 0) { Input.Tap(); }
            return !MapActionExecuter.UnderActing;
        }, 20f));
        QuestFlowTests.Walk(new Vector2(0f, 30f));
    }

    /// <summary>
    /// Runs a store window's action that the server refuses: the keeper's message is passed, the pick
    /// (<paramref name="select"/>, from the window's contents) pressed until the confirmation shows, its apply pressed once,
    /// the error dialog answered, and the player leaves with the window's cancel.
    /// </summary>
    static void PlayOutRefused(string store, string confirmName, Func<Transform, Button> select)
    {
        var window = MapActionHud.Instance.transform.Find(store + "/ActionPointWindowCommonStoreWindow");
        var applied = false;
        PlayOut(() =>
        {
            var error = UnityEngine.Object.FindObjectsOfType<TopDialog>().FirstOrDefault(d => d.IsUse);
            if (error != null) { return error.GetComponentsInChildren<Button>(true).First(b => b.name == "BtnApply"); }
            if (!window.gameObject.activeInHierarchy || !window.GetComponent<Animator>().IsState("Show"))
            {
                return Find("StoreMessage/ActionPointWindowCommonStoreKeeperMessage/BtnApplySpace/BtnApply");
            }
            var footer = window.Find("Dialog/FooterSpace/BtnSpace/LayoutItem");
            if (applied) { return footer.Find("BtnCancel").GetComponent<Button>(); }
            var contents = window.Find("PosContents");
            var confirm = contents.Cast<Transform>().First(t => t.name.StartsWith(confirmName));
            applied |= confirm.gameObject.activeSelf;
            return confirm.gameObject.activeSelf ? footer.Find("BtnApply").GetComponent<Button>() : select(contents);
        });
    }

    internal static Button Find(string path)
    {
        var found = MapActionHud.Instance.transform.Find(path);
        return found == null ? null : found.GetComponent<Button>();
    }

    [Fact]
    public void NpcPointTalksAndIsSolved()
    {
        var npc = Tap(MapActionPointType.Npc);
        PlayOut(() => null);
        Assert.True(npc.IsClear);
    }

    [Fact]
    public void TreasureBoxOpensForItsReward()
    {
        var zenny = Zenny;
        var box = Tap(MapActionPointType.TreasureBox);
        PlayOut(() => Find("TreasureBox/ActionPointWindowTreasureBox/TargetBtnSpace/TargetCircleButton"));
        Assert.True(box.IsClear);
        Assert.Equal(zenny + 300, Zenny);
        Assert.Equal(zenny + 300, LoadUserData.Player.Zenny);
    }

    [Fact]
    public void GatheringPointGathersItsReward()
    {
        var zenny = Zenny;
        var mining = Tap(MapActionPointType.Gathering);
        // The player taps the target that shows in the mining window.
        PlayOut(() => MapActionHud.Instance.transform.Find("Gathering/ActionPointWindowMining/TargetBtnSpace").GetComponentsInChildren<Button>().FirstOrDefault());
        Assert.True(mining.IsClear);
        Assert.Contains(Zenny - zenny, new[] { 10, 200 });
        Assert.Equal(Zenny, LoadUserData.Player.Zenny);
    }

    [Fact]
    public void TreasureBoxIsRefusedOnceTheServerHasNoQuestInPlay()
    {
        // The quest has ended on the server (e.g. retired from another device): the box's request is refused.
        quest_.account_.QuestId = 0;
        var zenny = Zenny;
        var box = Tap(MapActionPointType.TreasureBox);
        PlayOut(() => Find("TreasureBox/ActionPointWindowTreasureBox/TargetBtnSpace/TargetCircleButton"));
        Assert.False(box.IsClear);
        Assert.Equal(zenny, Zenny);
        Assert.Equal(zenny, LoadUserData.Player.Zenny);
    }

    /// <summary>
    /// Runs a shop from its point: the player enters, taps the first ware, buys one, closes the receipt and leaves the
    /// list; the store keeper sees the party off.
    /// </summary>
    internal static void Shop()
    {
        var sold = false;
        PlayOut(() =>
        {
            var buy = Find("Shop/ActionPointWindowShopBuy/Dialog/FooterSpace/BtnSpace/LayoutItem/BtnApply");
            var receipt = Find("Shop/ActionPointWindowShopAfter/FooterSpace/BtnSpace/LayoutItem/BtnApply");
            var list = MapActionHud.Instance.transform.Find("Shop/ActionPointWindowShopList");
            if (receipt.gameObject.activeInHierarchy) { return receipt.GetComponentInParent<Animator>().IsState("Show") ? receipt : null; }
            if (buy.gameObject.activeInHierarchy)
            {
                if (!buy.GetComponentInParent<Animator>().IsState("Show")) { return null; }
                sold = true;
                return buy;
            }
            if (list.GetChild(0).gameObject.activeInHierarchy && list.GetComponent<Animator>().IsState("Show"))
            {
                return sold ? list.Find("Dialog/FooterSpace/BtnSpace/LayoutItem/BtnCancel").GetComponent<Button>() : list.Find("ContentSpace/ScrollView/Viewport/Content").GetComponentInChildren<Button>();
            }
            return Find("StoreMessage/ActionPointWindowCommonStoreKeeperMessage/BtnApplySpace/BtnApply");
        });
        Assert.True(sold);
    }

    /// <summary>
    /// The shop's ware (60 zenny), then, at the second point tapped, the pharmacy's (its table's 60), each cost 48 with
    /// the party's fee ability on the client and on the server.
    /// </summary>
    [Fact]
    public void ShopAndPharmacySellTheirWaresForThePartysFee()
    {
        var zenny = Zenny;
        Tap(MapActionPointType.Shop);
        Shop();
        Assert.Equal(zenny - 48, Zenny);
        Assert.Equal(zenny - 48, LoadUserData.Player.Zenny);
        Tap(MapActionPointType.Pharmacy);
        Shop();
        Assert.Equal(zenny - 96, Zenny);
        Assert.Equal(zenny - 96, LoadUserData.Player.Zenny);
        Assert.Equal(2, LoadUserData.User.GetItemStockNum(ItemType.Material, 1));
    }

    [Fact]
    public void ShopRefusesAPurchaseTheServerFindsTooDear()
    {
        // Zenny was spent elsewhere: the server holds too little for the ware the client still offers.
        quest_.account_.PlayerInfo["zenny"] = 40;
        var zenny = LoadUserData.Player.Zenny;
        var shop = Tap(MapActionPointType.Shop);
        Shop();
        Assert.False(shop.IsClear);
        Assert.Equal(40, Zenny);
        Assert.Equal(zenny, LoadUserData.Player.Zenny);
        Assert.Equal(0, LoadUserData.User.GetItemStockNum(ItemType.Material, 1));
    }

    [Fact]
    public void CommunicationPresentRaisesTheCharactersLikability()
    {
        // The player holds one of the shipped present table's normal item.
        quest_.account_.Save["communication_present_items"].AsArray().Add(new System.Text.Json.Nodes.JsonObject { ["communication_present_item_master_id"] = 1, ["num"] = 1 });
        AssetHostFixture.Run(Singleton<LoadUserData>.Instance.Load());
        var talk = Tap(MapActionPointType.Communication);
        // The player gives the present once the character has greeted.
        var select = MapActionHud.Instance.transform.Find("Communication/ActionPointWindowCommunication/SelectPresent").GetComponent<Animator>();
        var given = false;
        PlayOut(() =>
        {
            if (given || !select.IsState("Show")) { return null; }
            given = true;
            return select.transform.Find("BtnNormal/BtnCancel").GetComponent<Button>();
        });
        Assert.True(talk.IsClear);
        var likability = (int)quest_.account_.Save["yaorozu_likability"].AsArray().Single(x => (int)x["yaorozu_master_id"] == 10002)["value"];
        Assert.True(likability >= 10);
        Assert.Equal(likability, LoadUserData.User.YaorozuLikabilityList.GetLikability(10002));
        Assert.Equal(0, LoadUserData.User.PresentItemList.GetStockNum(1));
    }

    [Fact]
    public void CommunicationIsRefusedWithoutThePresentItem()
    {
        // A new player holds none of the present: the server refuses it, the player closes the error and leaves.
        var talk = Tap(MapActionPointType.Communication);
        var select = MapActionHud.Instance.transform.Find("Communication/ActionPointWindowCommunication/SelectPresent").GetComponent<Animator>();
        var given = false;
        PlayOut(() =>
        {
            var error = UnityEngine.Object.FindObjectsOfType<TopDialog>().FirstOrDefault(d => d.IsUse);
            if (error != null) { return error.GetComponentsInChildren<Button>(true).First(b => b.name == "BtnApply"); }
            if (!select.IsState("Show")) { return null; }
            if (given) { return Find("Communication/ActionPointWindowCommunication/BtnBack/BtnCancel"); }
            given = true;
            return select.transform.Find("BtnNormal/BtnCancel").GetComponent<Button>();
        });
        Assert.False(talk.IsClear);
        Assert.Empty(quest_.account_.Save["yaorozu_likability"].AsArray());
        Assert.Equal(0, LoadUserData.User.YaorozuLikabilityList.GetLikability(10002));
    }

    [Fact]
    public void EnhancePointRaisesAPartyMembersRank()
    {
        var zenny = Zenny;
        var enhance = Tap(MapActionPointType.Enhance);
        var owned = quest_.account_.Save["yaorozu"].AsArray().Single(x => (int)x["id"] == 10001);
        var window = MapActionHud.Instance.transform.Find("Enhance/ActionPointWindowCommonStoreWindow");
        // The player enters, picks the first member, releases its next rank, looks at the result and leaves.
        PlayOut(() =>
        {
            if (!window.gameObject.activeInHierarchy || !window.GetComponent<Animator>().IsState("Show"))
            {
                return Find("StoreMessage/ActionPointWindowCommonStoreKeeperMessage/BtnApplySpace/BtnApply");
            }
            var footer = window.Find("Dialog/FooterSpace/BtnSpace/LayoutItem");
            if ((int)owned["material_enhance_rank"] > 0) { return footer.Find("BtnCancel").GetComponent<Button>(); }
            var contents = window.Find("PosContents");
            var recipe = contents.Cast<Transform>().First(t => t.name.StartsWith("ActionPointWindowEnhanceRecipe"));
            return recipe.gameObject.activeSelf ? footer.Find("BtnApply").GetComponent<Button>()
                : contents.Cast<Transform>().First(t => t.name.StartsWith("ActionPointWindowEnhanceCharaSelect")).Find("Plate00/ActionPointWindowEnhanceCharaPlate/SelectBtn").GetComponent<Button>();
        });
        Assert.True(enhance.IsClear);
        Assert.Equal(1, (int)owned["material_enhance_rank"]);
        Assert.Equal(zenny - 1000, Zenny);
        Assert.Equal(zenny - 1000, LoadUserData.Player.Zenny);
        Assert.Equal(1, MapBody.GetGameData().PartyList[0].CharaData.EnhancedRank);
    }

    [Fact]
    public void GatheringIsRefusedOnceTheServerHasNoQuestInPlay()
    {
        quest_.account_.QuestId = 0;
        var zenny = LoadUserData.Player.Zenny;
        var mining = Tap(MapActionPointType.Gathering);
        PlayOut(() => MapActionHud.Instance.transform.Find("Gathering/ActionPointWindowMining/TargetBtnSpace").GetComponentsInChildren<Button>().FirstOrDefault());
        Assert.False(mining.IsClear);
        Assert.Equal(zenny, Zenny);
        Assert.Equal(zenny, LoadUserData.Player.Zenny);
    }

    [Fact]
    public void EnhanceIsRefusedWhenTheServerHoldsTooLittleZenny()
    {
        // Zenny was spent elsewhere: the server refuses the release the client still offers; the player leaves.
        quest_.account_.PlayerInfo["zenny"] = 500;
        var zenny = LoadUserData.Player.Zenny;
        var enhance = Tap(MapActionPointType.Enhance);
        PlayOutRefused("Enhance", "ActionPointWindowEnhanceRecipe",
            contents => contents.Cast<Transform>().First(t => t.name.StartsWith("ActionPointWindowEnhanceCharaSelect")).Find("Plate00/ActionPointWindowEnhanceCharaPlate/SelectBtn").GetComponent<Button>());
        Assert.False(enhance.IsClear);
        Assert.Equal(0, (int)quest_.account_.Save["yaorozu"].AsArray().Single(x => (int)x["id"] == 10001)["material_enhance_rank"]);
        Assert.Equal(500, Zenny);
        Assert.Equal(zenny, LoadUserData.Player.Zenny);
    }

    [Fact]
    public void BlacksmithReinforcesAnEquipmentForItsPrice()
    {
        // The player owns one katana of the shipped Equipment table (base price 200).
        var katana = new System.Text.Json.Nodes.JsonObject { ["id"] = 1, ["equipment_master_id"] = 1, ["ability_id"] = string.Empty, ["reinforce_level"] = 0 };
        quest_.account_.Save["equipment"].AsArray().Add(katana);
        AssetHostFixture.Run(Singleton<LoadUserData>.Instance.Load());
        var zenny = Zenny;
        var smith = Tap(MapActionPointType.Blacksmith);
        var window = MapActionHud.Instance.transform.Find("Blacksmith/ActionPointWindowCommonStoreWindow");
        // The player enters, picks the katana, has it reinforced, looks at the result and leaves.
        PlayOut(() =>
        {
            if (!window.gameObject.activeInHierarchy || !window.GetComponent<Animator>().IsState("Show"))
            {
                return Find("StoreMessage/ActionPointWindowCommonStoreKeeperMessage/BtnApplySpace/BtnApply");
            }
            if ((int)katana["reinforce_level"] > 0) { return null; }
            var contents = window.Find("PosContents");
            var confirm = contents.Cast<Transform>().First(t => t.name.StartsWith("ActionPointWindowBSComfirm"));
            return confirm.gameObject.activeSelf ? window.Find("Dialog/FooterSpace/BtnSpace/LayoutItem/BtnApply").GetComponent<Button>()
                : contents.Cast<Transform>().First(t => t.name.StartsWith("ActionPointWindowBSEquipSelect")).GetComponentsInChildren<Button>().FirstOrDefault(b => b.name == "Btn");
        });
        Assert.True(smith.IsClear);
        Assert.Equal(1, (int)katana["reinforce_level"]);
        Assert.Equal(zenny - 200, Zenny);
        Assert.Equal(zenny - 200, LoadUserData.Player.Zenny);
        Assert.Equal(1, LoadUserData.User.EquipmentList.Values.Single().Data.ReinforceLevel);
    }

    [Fact]
    public void BlacksmithIsRefusedWhenTheServerHoldsTooLittleZenny()
    {
        var katana = new System.Text.Json.Nodes.JsonObject { ["id"] = 1, ["equipment_master_id"] = 1, ["ability_id"] = string.Empty, ["reinforce_level"] = 0 };
        quest_.account_.Save["equipment"].AsArray().Add(katana);
        AssetHostFixture.Run(Singleton<LoadUserData>.Instance.Load());
        // Zenny was spent elsewhere: the server refuses the reinforce the client still offers; the player leaves.
        quest_.account_.PlayerInfo["zenny"] = 100;
        var zenny = LoadUserData.Player.Zenny;
        var smith = Tap(MapActionPointType.Blacksmith);
        PlayOutRefused("Blacksmith", "ActionPointWindowBSComfirm",
            contents => contents.Cast<Transform>().First(t => t.name.StartsWith("ActionPointWindowBSEquipSelect")).GetComponentsInChildren<Button>().FirstOrDefault(b => b.name == "Btn"));
        Assert.False(smith.IsClear);
        Assert.Equal(0, (int)katana["reinforce_level"]);
        Assert.Equal(100, Zenny);
        Assert.Equal(zenny, LoadUserData.Player.Zenny);
        Assert.Equal(0, LoadUserData.User.EquipmentList.Values.Single().Data.ReinforceLevel);
    }
}
