using System;
using System.Collections.Generic;
using System.Linq;
using GoogleMapAPIv2;
using UnityEngine;
using UnityEngine.SceneManagement;
using WebServer;
using Xunit;

/// <summary>
/// A quest as the game runs it: MapBodyStarter.Load, then MapBody.StartQuest with the stand-in game server, the
/// shipped data and the GPS stand-in's fix.
/// </summary>
[Collection("Engine")]
public partial class QuestFlowTests : IDisposable
{
    internal static readonly Location start_ = new Location(35.690921, 139.700258);
    readonly StandInServer server_ = TitleFlowTests.StartServer();
    internal readonly Account account_;

    public QuestFlowTests(AssetHostFixture host)
    {
        host.UseDataFolder();
        account_ = server_.FindAccount(TitleFlowTests.CreateAccount("Taro").guestId_);
        // The player owns the shipped character 10001, in each of party 1's three places (seeded on the server), and the
        // game loads its data.
        MenuPlayer.Own(account_, 10001);
        for (var place = 0; place < 3; place++)
        {
            account_.Save["yaorozu_party"][place]["yaorozu_id"] = 10001;
        }
        AssetHostFixture.Run(Singleton<LoadUserData>.Instance.Load());
        GpsDevice.SetFix((float)start_.latitude_, (float)start_.longitude_, 5f);
    }

    public void Dispose()
    {
        // The map goes with its scene, the objects kept across scenes with the test.
        SceneManager.LoadScene("Startup");
        EngineLoop.Step();
        if (DontDestroyObjects.IsValid)
        {
            UnityEngine.Object.Destroy(DontDestroyObjects.Instance.gameObject);
            EngineLoop.Step();
        }
        server_.Dispose();
    }

    /// <summary>The map scene loaded as the game loads it; its one object, the loader, stands in for the scene's content.</summary>
    internal static void LoadMap()
    {
        SceneManager.LoadScene("Startup");
        EngineLoop.Step();
        DontDestroyObjects.LoadIfNotExits();
        var done = false;
        var host = new GameObject("TestHost").AddComponent<AssetHostFixture.CoroutineHost>();
        UnityEngine.Object.DontDestroyOnLoad(host.gameObject);
        host.StartCoroutine(AssetHostFixture.Wrap(MapBodyStarter.Load(), () => done = true));
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "MapBody", 30f));
        new GameObject("MapBodyLoader").AddComponent<MapBodyLoader>();
        Assert.True(EngineLoop.RunUntil(() => done, 30f));
        UnityEngine.Object.Destroy(host.gameObject);
    }

    internal static QuestStartData Sally(int questId = 1001)
    {
        var party = Singleton<LoadUserData>.Instance.Data.PartyList.First(p => p.UniqueId == 1);
        var members = party.YaorozuList.Select(y => new QuestCharacterData(y.Data)).ToList();
        // The helper's character follows the party's, as the menu's sally adds it.
        members.Add(new QuestCharacterData(new YaorozuData(YaorozuMasterData.Load(10001))));
        return new QuestStartDataFromSally(QuestMasterData.Load(questId), members, party.UniqueId, new HelperData(new Web.ResponseQuestResume.HelperInfo { player_unique_id = 1, player_rank = 1, player_nickname = "Jiro", yaorozu_master_id = 10001, yaorozu_level = 1, yaorozu_stock = 1 }));
    }

    [Fact]
    public void QuestStartPlacesActionPointsAroundThePosition()
    {
        Begin(Sally());

        // The quest's two points fill its budget inside the play region, which is centred on the fix.
        var region = MapField.Instance.PlayRegion;
        Assert.True(Location.DistanceMeter(start_, region.Center) < 1f);
        var points = ActionPointManager.Instance.GetActionPoints().ToList();
        Assert.Equal(new[] { 100101, 100102 }, points.Select(p => p.ActionData.MasterData.id_).Distinct().OrderBy(i => i));
        Assert.Equal(QuestMasterData.Load(1001).maxApNum_, points.Count);
        Assert.All(points, p => Assert.True(region.Contain(p.InitLocation)));
    }

    /// <summary>Starts a quest on a freshly loaded map; the result of its finish comes back through the callback.</summary>
    internal static Func<QuestResultData> Begin(QuestStartData start)
    {
        QuestResultData result = null;
        LoadMap();
        MapBodyStarter.Start(start, r => result = r);
        Assert.True(EngineLoop.RunUntil(() => ActionPointManager.Initialized && ActionPointManager.Instance.GetActionPoints().Any(), 10f));
        return () => result;
    }

    internal static Func<QuestResultData> Finish(QuestResultData.FinishReason reason, Func<QuestResultData> result)
    {
        MapBody.Instance.QuestFinish(reason);
        Assert.True(EngineLoop.RunUntil(() => result() != null, 20f));
        return result;
    }

    internal static List<Location> Points()
    {
        return ActionPointManager.Instance.GetActionPoints().Select(p => p.InitLocation).OrderBy(l => l.latitude_).ThenBy(l => l.longitude_).ToList();
    }

    [Fact]
    public void QuestPausesResumesFromTheLocalCacheAndFinishes()
    {
        var quest = QuestMasterData.Load(1001);
        var paused = Begin(Sally());
        var placed = Points();
        Assert.Equal(QuestResultData.FinishReason.Interrupt, Finish(QuestResultData.FinishReason.Interrupt, paused)().Result);
        Assert.True(account_.QuestPaused);

        // The resumed quest finds its points where they were, and its party with the helper.
        var resumed = Begin(new QuestStartDataFromInterrupt(quest));
        Assert.Equal(4, MapBody.GetGameData().PartyList.Count);
        Assert.False(account_.QuestPaused);
        Assert.True(MapBody.GetCacheData().IsRestore);
        Assert.Equal(placed, Points());

        var zenny = (int)account_.PlayerInfo["zenny"];
        Assert.Equal(QuestResultData.FinishReason.Clear, Finish(QuestResultData.FinishReason.Clear, resumed)().Result);
        Assert.Equal(0, account_.QuestId);
        Assert.True((int)account_.PlayerInfo["zenny"] > zenny);
    }

    /// <summary>
    /// Runs the quest's start to where the player may move, closing the caution dialog and the mission window as the
    /// player does.
    /// </summary>
    internal static void UntilMovable()
    {
        Assert.True(EngineLoop.RunUntil(() =>
        {
            var caution = GameObject.Find("MapCaution");
            if (caution != null && caution.GetComponent<Animator>().IsState("Show"))
            {
                caution.transform.Find("BtnOk").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            }
            if (MissionWindow() != null && MissionWindow().GetComponent<Animator>().IsState("Show"))
            {
                MissionWindow().Find("FooterSpace/Btn").GetComponent<ExButton>().onClick.Invoke();
            }
            return MapBody.IsMovable;
        }, 10f));
    }

    [Fact]
    public void WalkingMovesThePlayerAndAddsDistance()
    {
        Begin(Sally());
        UntilMovable();
        var game = MapBody.GetGameData();
        Assert.Equal(0f, game.MoveMeter);

        // The receiver's fix moves 30 m north.
        Walk(new Vector2(0f, 30f));
        Assert.InRange(game.MoveMeter, 27f, 33f);
    }

    /// <summary>
    /// The receiver's fix moves <paramref name="meter"/> (x east, y north) from where the map has the player: the map
    /// follows it and adds the distance walked.
    /// </summary>
    internal static void Walk(Vector2 meter)
    {
        var game = MapBody.GetGameData();
        var walked = game.MoveMeter;
        var to = MapField.GetLastLocation().MovedMeterLocation(meter);
        GpsDevice.SetFix((float)to.latitude_, (float)to.longitude_, 5f);
        Assert.True(EngineLoop.RunUntil(() => game.MoveMeter > walked && Location.DistanceMeter(to, MapField.GetLastLocation()) < 1f, 10f));
    }

    /// <summary>
    /// The player walks toward the point until its icon can be used (within the radar) and taps the icon once the map
    /// takes taps (no animation playing); its action runs.
    /// </summary>
    internal static MapAction TapPoint(MapActionPoint point)
    {
        Func<ActionPointIcon> icon = () => ActionPointManager.Instance.GetComponentsInChildren<ActionPointIcon>(true)
            .FirstOrDefault(i => Vector2.Distance(i.transform.localPosition, point.InitLocalPoint) < 0.001f);
        while (!EngineLoop.RunUntil(() => icon() != null && icon().Interactable && ActionPointManager.ActionPointUpdatable, 1f))
        {
            Walk(MapField.GetLastLocation().DistanceToLocation(point.InitLocation).normalized * 30f);
        }
        icon().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
        Assert.True(MapActionExecuter.UnderActing);
        return point.ActionData;
    }

    [Fact]
    public void BattlePointPlaysItsScriptToTheMapsBattleHandOff()
    {
        Begin(Sally());
        ScenarioSceneContent();
        UntilMovable();
        var footer = MapHud.Instance.Footer.GetComponent<Animator>();
        Assert.False(footer.IsState("Out"));

        // The player taps the battle point: the executer locks the map and its script's Action(1) hands the point's
        // battle to MapBattle, which puts the map's HUD and scenario objects away and loads the battle scene.
        TapPoint(ActionPointManager.Instance.GetActionPoints().First(p => p.ActionData.MasterData.id_ == 100101));
        Assert.Equal(MapGameState.Action, MapBody.GameState);
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetSceneByName("BattleBody").IsValid(), 5f));
        Assert.True(footer.IsState("Out"));
    }

    [Fact]
    public void InnPointHealsThePartyForItsFee()
    {
        Begin(Sally());
        ScenarioSceneContent();
        UntilMovable();
        var party = MapBody.GetGameData().PartyList;
        foreach (var member in party) { member.Hp = 1; }
        var zenny = (int)account_.PlayerInfo["zenny"];

        StayAtTheInn();
        Assert.All(party, member => Assert.Equal(member.MaxHp, member.Hp));
        Assert.Equal(1, MapBody.GetGameData().MissionRecord.SleepCount);
        Assert.Equal(zenny - 100, (int)account_.PlayerInfo["zenny"]);
    }

    /// <summary>
    /// The player taps the inn point, chooses to stay, taps through its messages and walks on, the map moving again;
    /// returns the texts shown.
    /// </summary>
    static List<string> StayAtTheInn(int innId = 100102)
    {
        var shown = new List<string>();
        TapPoint(ActionPointManager.Instance.GetActionPoints().First(p => p.ActionData.MasterData.id_ == innId));
        Assert.True(EngineLoop.RunUntil(() =>
        {
            var window = MapActionHud.Instance.transform.Find("StoreMessage/ActionPointWindowCommonStoreKeeperMessage");
            shown.AddRange(window.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Select(t => t.text));
            var apply = window.Find("BtnApplySpace/BtnApply");
            if (apply.gameObject.activeInHierarchy) { apply.GetComponent<UnityEngine.UI.Button>().onClick.Invoke(); }
            if (Time.frameCount % 2 == 0) { Input.Tap(); }
            return !MapActionExecuter.UnderActing;
        }, 10f));
        Walk(new Vector2(0f, 30f));
        return shown;
    }

    /// <summary>
    /// The scenario scene's content (not written) as far as the map action needs it: its objects with their tap guard and
    /// parts, and the message HUD with its windows.
    /// </summary>
    internal static void ScenarioSceneContent()
    {
        var scenario = new GameObject("ScenarioObjects");
        scenario.SetActive(false);
        var guard = Child(scenario, "Tapguard", true);
        guard.AddComponent<UnityEngine.UI.Image>();
        Set(scenario.AddComponent<MapScenarioObjects>(), "tapguard_", guard.AddComponent<Tapguard>());
        Child(Child(scenario, "EmotionIcon", true).AddComponent<MapScenarioEmotionIcon>().gameObject, "Base", true).AddComponent<UnityEngine.UI.Image>();
        Child(scenario, "DrawingChar", true).AddComponent<MapScenarioDrawingChar>();
        Child(scenario, "DrawingLine", true).AddComponent<MapScenarioDrawingLine>();
        Child(scenario, "Chara", true).AddComponent<MapScenarioCharaManager>();
        Child(scenario, "BackGround", true).AddComponent<MapScenarioBackGround>();
        Child(scenario, "Picture", true).AddComponent<MapScenarioPicture>();
        Child(scenario, "Weather", true).AddComponent<MapScenarioWeather>();
        Child(scenario, "TutorialArrow", true).AddComponent<MapScenarioTutorialArrow>();
        MessageWindow(Child(scenario, "MapMessageWindow", true));
        var monitor = Child(scenario, "MapMonitorWindow", true).AddComponent<MapMonitorWindow>();
        foreach (var field in new[] { "topMonitorText_", "bottomMonitorText_" })
        {
            Set(monitor, field, Child(monitor.gameObject, field, false).AddComponent<MapMonitorText>());
            monitor.transform.Find(field).gameObject.AddComponent<Animator>();
        }
        // The battle's monitor window (the tutorial battle's messages): its text, name, icon, end arrow and disable plate.
        var battleMonitor = Child(Child(scenario, "BattleMonitorWindow", true), "MonitorText", true);
        battleMonitor.AddComponent<Animator>();
        Child(Child(battleMonitor, "TextArea", true), "TextMonitorWindow", true).AddComponent<TMPro.TextMeshProUGUI>();
        Child(Child(battleMonitor, "NamArea", true), "TextName", true).AddComponent<TMPro.TextMeshProUGUI>();
        Child(Child(battleMonitor, "ChaIcon", true), "Icon", true).AddComponent<UnityEngine.UI.Image>();
        Child(battleMonitor, "ScenarioArrow", true).AddComponent<Animator>();
        Child(battleMonitor, "Disable", false);
        Set(battleMonitor.transform.parent.gameObject.AddComponent<BattleMonitorWindow>(), "monitorText_", battleMonitor.AddComponent<MapMonitorText>());
        var input = Child(scenario, "MapInputWindow", true);
        var window = Child(Child(input, "PosInputWindow", true), "InputWindow", false);
        window.AddComponent<Animator>();
        Child(window, "TextMessageWindow", true).AddComponent<TMPro.TextMeshProUGUI>();
        Child(window, "InputField", true).AddComponent<TMPro.TMP_InputField>();
        Child(window, "BtnOk", true).AddComponent<UnityEngine.UI.Button>();
        input.AddComponent<MapInputWindow>();
        scenario.AddComponent<MapMessageHud>();
        scenario.SetActive(true);
    }

    /// <summary>The message window's parts: its text, name plate, end arrow and the two choice layouts' buttons.</summary>
    static void MessageWindow(GameObject root)
    {
        var window = Child(Child(root, "PosMapMessageWindow", true), "MessageWindow", true);
        window.AddComponent<Animator>();
        Child(window, "TextMessageWindow", true).AddComponent<TMPro.TextMeshProUGUI>();
        var name = Child(window, "Name", true);
        name.AddComponent<RectTransform>();
        Child(name, "TextName", true).AddComponent<TMPro.TextMeshProUGUI>();
        Child(name, "Disable", false);
        Child(Child(window, "Plate", true), "Disable", false);
        Child(window, "ScenarioArrow", true).AddComponent<Animator>();
        var choices = Child(root, "ChoiceGroup", true);
        foreach (var layout in new[] { "LayoutChoiceShort", "LayoutChoiceLong" })
        {
            var group = Child(choices, layout, true);
            group.AddComponent<RectTransform>();
            group.AddComponent<Animator>();
            for (var i = 0; i < (layout == "LayoutChoiceShort" ? 2 : 4); i++)
            {
                Child(group, "Choice" + i, true).AddComponent<ExButton>();
            }
        }
        root.AddComponent<MapMessageWindow>();
    }

    static GameObject Child(GameObject parent, string name, bool active)
    {
        var child = new GameObject(name);
        child.SetActive(active);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(target, value);
    }
}
