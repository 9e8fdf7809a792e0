using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Quest select, sortie and result against the stand-in servers. The sortie and result screens' prefabs are not
/// written: the tests drive what the screens call.
/// </summary>
[Collection("Engine")]
public class QuestTests : MenuPlayer
{
    public QuestTests(AssetHostFixture host) : base(host)
    {
        Own(Account, 10001);
        Own(Account, 10002);
        var slots = Account.Save["yaorozu_party"].AsArray();
        slots[0]["yaorozu_id"] = 10001;
        slots[1]["yaorozu_id"] = 10002;
        Load();
        GpsDevice.SetFix(35.6909f, 139.7003f, 10f);
    }

    [Fact]
    public void AChosenQuestsSortieStartsTheQuestOnTheServer()
    {
        // The quest select screen's load operation lists what the server lets the player see.
        server_.Quests.Add(1001);
        var menu = NewMenuManager();
        menu.enabled = false;
        Run(new MenuLoadOperateQuestSelect().Execute());
        Assert.Equal(MenuManager.Operate.None, menu.IsOperate);
        var chosen = ((MenuQuestSelect.DeliverParam)menu.DeliverObject).MasterList.QuestData.Single();
        Object.Destroy(menu.transform.parent.gameObject);

        // As MenuMakeSally fills it: the party's members and the helper's character, party number 1.
        var members = LoadUserData.User.PartyList[0].YaorozuList.Where(x => x != null).ToList();
        var helper = new MenuHelperData(0UL, "Jiro", new MenuCharacterData(new YaorozuData(YaorozuMasterData.Load(10001), null)), false);
        var param = new MenuSallyParam.QuestSelect { MasterData = chosen, MemberList = members.Append(helper.CharacterData).ToList(), AssistList = new List<MenuAssistCharacterData>(), PartyNo = 1, Helper = helper };
        var host = new GameObject("Sally").AddComponent<AssetHostFixture.CoroutineHost>();
        Object.DontDestroyOnLoad(host.gameObject);
        host.StartCoroutine(new MenuSallyStartQuest(param).Execute());

        // The game scene holds the map body; its content is not written, so the map body is put in when it loads.
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "MapBody"));
        var mapBody = new GameObject("MapBody").AddComponent<MapBody>();
        Assert.True(EngineLoop.RunUntil(() => Account.QuestId == 1001));
        Assert.Equal(1, (int)Account.QuestStart["yaorozu_party_id"]);
        Assert.All(members, x => Assert.True(x.InSally));
        Object.Destroy(host.gameObject);
        Object.Destroy(mapBody.gameObject);
        EngineLoop.Step();
    }

    [Fact]
    public void AQuestResultAppliesItsRewardsWhenTheResultScreenMovesOn()
    {
        var start = new QuestWebOperator<Web.ResponseQuestStart>(new Web.RequestQuestStart { quest_id = 1001, yaorozu_party_id = 1 });
        Run(start);
        var success = new QuestWebOperator<Web.ResponseQuestSuccess>(new Web.RequestQuestSuccess { quest_id = 1001, mission_ids = new[] { 1 } });
        Run(success);
        // The shipped quest's clear rewards: its zenny, and its experience with the cleared mission's (100 + 10) for each
        // member of the party it started with.
        Assert.Equal(500, success.Success.got_zenny);
        Assert.Equal(new[] { "10001:110", "10002:110" }, success.Success.exp.Select(x => x.yaorozu_id + ":" + x.got_exp));
        var zenny = LoadUserData.Player.Zenny;
        // As the sortie's end callback hands the result to the menu scene.
        var helper = new MenuHelperData(0UL, "Jiro", new MenuCharacterData(new YaorozuData(YaorozuMasterData.Load(10001), null)), false);
        MenuSceneDeliverParam.Create(MenuManager.Scene.QuestResult, new MenuQuestResultData(success.Success, new QuestData(QuestMasterData.Load(1001), false), helper, MenuQuestResultData.ClearState.FirstTime, 0f));
        var menu = NewMenuManager();
        EngineLoop.Step();

        menu.GetComponentInChildren<MenuQuestResultManager>().NextScene();
        Assert.Equal(zenny + success.Success.got_zenny, LoadUserData.Player.Zenny);
        Assert.Equal((int)Account.PlayerInfo["zenny"], LoadUserData.Player.Zenny);
        Object.Destroy(menu.transform.parent.gameObject);
        EngineLoop.Step();
    }

    /// <summary>The menu scene's MenuManager (its screens' prefabs are not written).</summary>
    static MenuManager NewMenuManager()
    {
        var menu = new GameObject("MenuManager");
        menu.transform.SetParent(new GameObject("MenuRoot").transform);
        return menu.AddComponent<MenuManager>();
    }
}
