using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Quest select, preparation, sortie and result screens, from the Menu scene's root objects against the stand-in
/// servers.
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
        LendAHelper();
        Load();
        GpsDevice.SetFix(35.6909f, 139.7003f, 10f);
        server_.Quests.Add(1001);
        StartMenu(MenuManager.Scene.Yaorozu);
    }

    [Fact]
    public void AChosenQuestsSortieStartsTheQuestOnTheServer()
    {
        Open(MenuManager.Scene.SingleQuestSelect);
        Tap("QuestStoryScroll/scroll/Viewport/QuestList/plate0/Plate");
        Until(() => MenuManager.Instance.CurrentScene == MenuManager.Scene.Preparation);
        Frames(60);
        Tap("BattleHelp/ScrollView/Viewport/BtnStrongestHelper");
        Frames(60);
        Tap("BattleBefore/Base/BtnSally");
        Until(() => MenuManager.Instance.CurrentScene == MenuManager.Scene.Sally);

        // The sortie loads the game scene, which holds the map body; its content is not written, so the map body is
        // put in when it loads.
        Until(() => SceneManager.GetActiveScene().name == "MapBody");
        var mapBody = new GameObject("MapBody").AddComponent<MapBody>();
        Until(() => Account.QuestId == 1001);
        Assert.Equal(1, (int)Account.QuestStart["yaorozu_party_id"]);
        Assert.All(LoadUserData.User.PartyList[0].YaorozuList.Where(x => x != null), x => Assert.True(x.InSally));
        Object.Destroy(mapBody.gameObject);
        Frames(2);
        NoExceptions();
    }

    [Fact]
    public void AResultShowsItsRewardsAndFollowsTheHelper()
    {
        // A full party of a player past the tutorial (the home plays none) ends its quest; the sortie's end callback
        // hands the result over to the Menu scene.
        Singleton<MenuLocalDataUtility>.Instance.SetTutorialRestorePoint(MenuProperty.TutorialRestorePoint.Complete);
        MenuPlayer.Own(Account, 10003);
        Account.Save["yaorozu_party"].AsArray()[2]["yaorozu_id"] = 10003;
        Load();
        Run(new QuestWebOperator<Web.ResponseQuestStart>(new Web.RequestQuestStart { quest_id = 1001, yaorozu_party_id = 1 }));
        var success = new QuestWebOperator<Web.ResponseQuestSuccess>(new Web.RequestQuestSuccess { quest_id = 1001, mission_ids = new[] { 1 } });
        Run(success);
        // The shipped quest's clear rewards: its zenny, and its experience with the cleared mission's (100 + 10) for each
        // member of the party it started with.
        Assert.Equal(500, success.Success.got_zenny);
        Assert.Equal(new[] { "10001:110", "10002:110", "10003:110" }, success.Success.exp.Select(x => x.yaorozu_id + ":" + x.got_exp));
        var zenny = LoadUserData.Player.Zenny;
        var jiro = server_.accounts_.Values.First(x => x.Nickname == "Jiro");
        var helper = new MenuHelperData(jiro.UniqueId, "Jiro", new MenuCharacterData(new YaorozuData(YaorozuMasterData.Load(10001), null)), false);
        MenuFrameTests.LeaveScenes();
        StartMenu(MenuManager.Scene.QuestResult, new MenuQuestResultData(success.Success, new QuestData(QuestMasterData.Load(1001), false), helper, MenuQuestResultData.ClearState.FirstTime, 0f));

        // Taps run the exp, zenny and item panels through (a level-up screen closes at a click); then the helper's
        // follow request is accepted.
        var friend = MenuManager.Instance.GetComponentsInChildren<Animator>().First(x => x.name == "ResultFriend");
        for (int i = 0; i < 40 && !friend.GetCurrentAnimatorStateInfo(0).IsName("Show"); i++)
        {
            Input.Tap(0);
            Frames(30);
            foreach (var levelUp in MenuRoot.Instance.GetComponentsInChildren<MenuClickComponent>().Where(x => x.name == "YaorozuLvUp" && x.enabled))
            {
                levelUp.OnPointerClick(null);
            }
        }
        Tap("ResultFriend/BtnSpace/LayoutItem/BtnApply");
        Until(() => Account.Follows.Contains(jiro.UniqueId));
        Assert.Empty(exceptions_);
        // The follow's result dialog closed, moving on to the home screen applies the rewards.
        Answer(true);
        Until(() => MenuManager.Instance.CurrentScene == MenuManager.Scene.Home);
        Frames(60);
        Assert.NotNull(MenuManager.Instance.transform.Find("Home"));
        Assert.Equal(zenny + success.Success.got_zenny, LoadUserData.Player.Zenny);
        Assert.Equal((int)Account.PlayerInfo["zenny"], LoadUserData.Player.Zenny);
        NoExceptions();
    }

    [Fact]
    public void TheMultiQuestAndFreeMapSelectsOpen()
    {
        server_.Quests.Add(2001);
        Open(MenuManager.Scene.MultiQuestSelect);
        NoExceptions();
        Open(MenuManager.Scene.FreeMapSelect);
        NoExceptions();
    }

    [Fact]
    public void TheFreeMapSelectOpensWhenNoPlayerLendsAHelper()
    {
        // Jiro takes his helper back: the helper list comes empty.
        server_.accounts_.Values.First(x => x.Nickname == "Jiro").PlayerInfo["help_yaorozu_id"] = 0;
        server_.Quests.Add(2001);
        Open(MenuManager.Scene.FreeMapSelect);
        NoExceptions();
    }
}
