using System.Linq;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A brand-new player's tutorial, played from the title as the player plays it against the stand-in servers with the
/// shipped data: the name, the tutorial quest's map (its battle, treasure box, shop, the equip step, the clear), then the
/// home's tutorial gacha to its end.
/// </summary>
[Collection("Engine")]
public class TutorialTests : MenuPlayer, System.IDisposable
{
    readonly string telemetry_ = Amazon.DynamoDBv2.AmazonDynamoDBClient.TablePath("starling-telemetry");

    public TutorialTests(AssetHostFixture host) : base(host)
    {
        // The telemetry of earlier runs (kept in the builder, the local cache and the table) goes.
        Telemetry.MessageBuilder.Instance.Clear();
        foreach (var file in new[] { telemetry_, System.IO.Path.Combine(Application.persistentDataPath, "UserData", "Telemetry.MessageCache.json") })
        {
            if (System.IO.File.Exists(file)) { System.IO.File.Delete(file); }
        }
    }

    public new void Dispose()
    {
        Object.Destroy(GameObject.Find("DynamoDB"));
        MenuFrameTests.LeaveScenes();
        base.Dispose();
    }

    static int Chap { get { return MapBody.GetGameData().QuestVariable.GetValueOrDefault("chap"); } }

    /// <summary>The tutorial's stages as the telemetry table holds them, in the order they were sent.</summary>
    int[] SentStages()
    {
        return System.IO.File.ReadAllLines(telemetry_)
            .Select(l => System.Text.Json.Nodes.JsonNode.Parse((string)System.Text.Json.Nodes.JsonNode.Parse(l)["message"])["tutorial_record"])
            .Where(r => r != null).SelectMany(r => r.AsArray().Select(x => (int)x["stage"])).ToArray();
    }

    [Fact]
    public void ANewPlayerPlaysTheTutorialToItsEndAndReachesAnOrdinaryHome()
    {
        // A device the game has not run on: at the title the player agrees to the terms and signs up (the first load
        // tells of broken save data and goes on), and the Menu scene (its root objects put in as the scene holds them) plays
        // the introduction.
        GpsDevice.SetFix((float)QuestFlowTests.start_.latitude_, (float)QuestFlowTests.start_.longitude_, 5f);
        // The telemetry's uploader, as the game's start creates it.
        DynamoDB.Create();
        var identity = TitleFlowTests.NewDevice();
        var title = TitleFlowTests.TapTitle();
        TitleFlowTests.Click(title, "InformationDetail/Dialog/FooterSpace/BtnSpace/LayoutItem1/BtnOk");
        TitleFlowTests.Click(title, "PlayDateCreatingDialog/ContentSpace/BtnSignUp");
        TitleFlowTests.Answer(true);
        TitleFlowTests.ReachTheMenu();
        var account = server_.FindAccount(identity.guestId_);
        MenuFrameTests.StartMenuScene(true);
        EngineLoop.Step();

        // The introduction's script asks the name in the Scenario scene's input window (its field's font draws the kana).
        QuestFlowTests.ScenarioSceneContent();
        var window = MapMessageHud.Instance.transform.Find("MapInputWindow/PosInputWindow/InputWindow");
        var field = window.Find("InputField").GetComponent<TMP_InputField>();
        field.fontAsset = ScriptableObject.CreateInstance<TMP_FontAsset>();
        JsonUtility.FromJsonOverwrite("{\"characters_\": \"たろう\"}", field.fontAsset);
        Assert.True(EngineLoop.RunUntil(() => window.gameObject.activeInHierarchy, 20f));
        field.text = "たろう";
        field.onEndEdit.Invoke(field.text);
        EngineLoop.RunFrames(90);
        window.Find("BtnOk").GetComponent<Button>().onClick.Invoke();

        // The name is sent, then the tutorial quest sorties to the Game scene, whose loader stands in for its content.
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "MapBody", 20f));
        new GameObject("MapBodyLoader").AddComponent<MapBodyLoader>();
        Assert.True(EngineLoop.RunUntil(() => ActionPointManager.Initialized && ActionPointManager.Instance.GetActionPoints().Any(), 20f));
        Assert.Equal("たろう", account.Nickname);
        Assert.Equal(QuestMasterData.tutorialId_, account.QuestId);
        Assert.True(MapBody.GetGameData().QuestData.IsTutorial);
        Assert.Equal(new[] { 151, 152 }, ActionPointManager.Instance.GetActionPoints().Select(p => p.ActionData.MasterData.id_).Distinct().OrderBy(i => i));

        // Past the caution dialog the quest's start action, its point 150, plays in the tutorial's first chapter: Uzume's
        // message shows, the player taps it away and may walk.
        QuestFlowTests.ScenarioSceneContent();
        Assert.True(EngineLoop.RunUntil(() =>
        {
            var caution = GameObject.Find("MapCaution");
            if (caution != null && caution.GetComponent<Animator>().IsState("Show"))
            {
                caution.transform.Find("BtnOk").GetComponent<Button>().onClick.Invoke();
            }
            return MapActionExecuter.UnderActing;
        }, 10f));
        var start = MapActionExecuter.Instance.RunningAction;
        Assert.Equal(150, start.MasterData.id_);
        Assert.Equal(1, MapBody.GetGameData().QuestVariable.GetValueOrDefault("chap"));
        var message = MapMessageHud.Instance.transform.Find("MapMessageWindow/PosMapMessageWindow/MessageWindow/TextMessageWindow").GetComponent<TextMeshProUGUI>();
        Assert.True(EngineLoop.RunUntil(() => message.text.EndsWith("退治しましょう")));
        Assert.Equal((int)Telemetry.TutorialRecord.Stage.MapStart, Singleton<LocalSaveData.Body>.Instance.TutorialTelemetryStage);

        // Tapped away, the start action's battle begins before the quest's start banner: the tutorial battle (stage
        // BattleStart), whose scene's content, its loader, is put in once the stand-in has loaded it.
        Assert.True(EngineLoop.RunUntil(() =>
        {
            Input.Tap();
            EngineLoop.Step();
            return SceneManager.GetSceneByName("BattleBody").isLoaded;
        }));
        new GameObject("BattleBody").AddComponent<BattleBodyLoader>();
        Assert.True(EngineLoop.RunUntil(() => Battle.GetRuler() != null, 20f));
        Assert.True(Battle.GetGameData().IsTutorial);
        Assert.Equal((int)Telemetry.TutorialRecord.Stage.BattleStart, Singleton<LocalSaveData.Body>.Instance.TutorialTelemetryStage);

        // Each turn the script's message waits for its tap, then opens the commands; the player taps a member's attack button
        // once it takes taps, and closes the win's result with its OK. Frames of 1/10 s, as the battle tests step it.
        var monitor = MapMessageHud.Instance.transform.Find("BattleMonitorWindow/MonitorText/TextArea/TextMonitorWindow").GetComponent<TextMeshProUGUI>();
        var opened = false;
        var attacked = 0;
        Application.targetFrameRate = 10;
        try
        {
            Assert.True(EngineLoop.RunUntil(() =>
            {
                if (!SceneManager.GetSceneByName("BattleBody").isLoaded) { return true; }
                var attack = Battle.Instance.HudManager.CharaMenu.GetComponentsInChildren<ExButton>().FirstOrDefault(b => b.name.StartsWith("BtnCommandAtk") && b.IsInteractable());
                if (!BattleTutorialManager.IsCommandInputEnable && monitor.text.Length > 0 && Time.frameCount % 2 == 0) { Input.Tap(); }
                // One command at a time: the next waits till the last one has played (3 s).
                if (attack != null && Time.frameCount > attacked + 30)
                {
                    attacked = Time.frameCount;
                    opened = true;
                    attack.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                }
                var ok = BattleRunTests.ResultDialog().N(d => d.Find("BtnHorizontalLayout/BtnLayoutItem01/Btn").GetComponent<Button>());
                if (ok != null && ok.interactable) { ok.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null)); }
                return false;
            }, 20f));
        }
        finally
        {
            Application.targetFrameRate = -1;
        }
        // The unloaded scene's objects go with it.
        Object.Destroy(Battle.Instance.gameObject);
        Assert.True(opened);
        Assert.Equal("コマンドをタップして攻撃よ！", monitor.text);

        Assert.True(EngineLoop.RunUntil(() => start.GetVariableData(ActionVariableType.Local).GetValueOrDefault("__battle_result__") == (int)BattleInfo.MapBattleResult.Win));

        // Back on the map, the quest's start banner shows and the player may walk: stage QuestStart.
        QuestFlowTests.UntilMovable();
        Assert.True(EngineLoop.RunUntil(() => Singleton<LocalSaveData.Body>.Instance.TutorialTelemetryStage == (int)Telemetry.TutorialRecord.Stage.QuestStart));
        Assert.Equal(1, Chap);

        // The map's menu opens from the footer's gauge, its retire button hidden in the tutorial, and closes.
        var gauge = MapHud.Instance.Footer.transform.Find("MapBtnGroup/BtnPurify").GetComponent<Button>();
        gauge.onClick.Invoke();
        Assert.Equal(MapGameState.MapMenu, MapBody.GameState);
        gauge.onClick.Invoke();
        Assert.True(EngineLoop.RunUntil(() => MapBody.IsMovable));

        // Chapter 2: the treasure box opened (its cancel is locked in the tutorial).
        QuestFlowTests.TapPoint(Point(MapActionPointType.TreasureBox));
        MapActionTests.PlayOut(() => MapActionTests.Find("TreasureBox/ActionPointWindowTreasureBox/TargetBtnSpace/TargetCircleButton"));
        Assert.Equal(2, Chap);

        // Chapter 3: the tutorial's equipment bought at the shop.
        QuestFlowTests.TapPoint(Point(MapActionPointType.Shop));
        MapActionTests.Shop();
        Assert.Equal(3, Chap);
        Assert.Single(LoadUserData.User.EquipmentList.Values);

        // The equip step: an arrow on the first party member's button, the only one that takes a touch; its long press opens
        // the member's detail, whose equipment change the player runs with the strongest equipment, then closes it.
        var buttons = MapHud.Instance.Footer.CharacterMenu.CharacterButtons.ToList();
        Assert.True(EngineLoop.RunUntil(() => SingletonBehaviour<MapScenarioObjects>.Instance.GetComponentsInChildren<Animator>().Any(a => a.name.StartsWith("Arrow") && a.IsState("LongTap"))));
        Assert.Equal(new[] { true, false, false, false }, buttons.Select(b => b.enabled));
        buttons[0].OnLongPress.Invoke();
        Press("YaorozuDetail/Equip/OpenCanvasGroup/BtnEquipChange");
        Press("Modification/Btn/BtnStrongestEquip");
        Press("StrongestEquipDialog/Dialog/FooterSpace/BtnSpace/LayoutItem/BtnApply");
        Assert.True(EngineLoop.RunUntil(() => LoadUserData.User.YaorozuList.GetItemOrDefault(10003).Data.EquipmentStatus[0] != null, 20f));
        Press("Modification/Btn/BtnBack");
        Press("YaorozuDetail/BtnBack");
        Assert.True(EngineLoop.RunUntil(() => Chap == 4, 20f));

        // Chapter 4 is the quest's clear mission: the clear, the server's success and the Menu scene (its root objects put in
        // as the scene holds them), whose result the player taps through to the home.
        Assert.True(EngineLoop.RunUntil(() =>
        {
            if (Time.frameCount % 2 == 0) { Input.Tap(); }
            return SceneManager.GetActiveScene().name == "Menu";
        }, 60f));
        Assert.True(account.QuestId == 0 && (bool)account.Save["player_tutorial_quest_done"]);
        Assert.Equal(MenuProperty.TutorialRestorePoint.QuestEnd, Singleton<MenuLocalDataUtility>.Instance.GetTutorialRestorePoint());
        Application.logMessageReceived += Log;
        MenuFrameTests.StartMenuScene(true);
        new GameObject("TopDialogManager").AddComponent<TopDialogManager>();
        new GameObject("Main Camera").AddComponent<Camera>();
        Until(() => MenuManager.Instance.CurrentScene == MenuManager.Scene.QuestResult);
        Until(() =>
        {
            Input.Tap(0);
            foreach (var levelUp in MenuRoot.Instance.GetComponentsInChildren<MenuClickComponent>().Where(x => x.name == "YaorozuLvUp" && x.enabled))
            {
                levelUp.OnPointerClick(null);
            }
            return MenuManager.Instance.CurrentScene == MenuManager.Scene.Home;
        });

        // The home's gacha guide: Uzume's message (the Scenario scene's message HUD) and the arrow on the footer's gacha
        // button, the only way on; the tutorial's draw, then home again.
        QuestFlowTests.ScenarioSceneContent();
        var footer = MenuRoot.HeaderFooter.Footer;
        Frames(30);
        Until(() => footer.GetComponentsInChildren<MapScenarioTutorialArrow>().Any());
        TapThroughMessage("仲間を呼びましょう。ガチャのボタンをタップしてね", () => !MapMessageHud.Instance.transform.Find("MapMessageWindow/PosMapMessageWindow/MessageWindow").gameObject.activeSelf);
        TurnOn("ToggleGroup/Gacha/BtnGacha");
        Until(() => MenuManager.Instance.CurrentScene == MenuManager.Scene.Gacha);
        Frames(60);
        GachaTests.Draw("BtnSolo");
        Until(() => MenuManager.Instance.CurrentScene == MenuManager.Scene.Home);
        Assert.True((bool)account.Save["player_turtorial_gacha_done"]);

        // Uzume's closing message, tapped through, completes the tutorial: an ordinary home, its footer free.
        TapThroughMessage("新しい仲間が加わったわね。これで旅の準備は万端よ", () => Singleton<MenuLocalDataUtility>.Instance.GetTutorialRestorePoint() == MenuProperty.TutorialRestorePoint.Complete);
        Frames(60);
        Assert.False(MenuRoot.HeaderFooter.TapGuard.gameObject.activeSelf);
        Assert.Empty(footer.GetComponentsInChildren<MapScenarioTutorialArrow>());
        Assert.Equal(MenuProperty.PlayerDone.TutorialGacha, LoadUserData.User.PlayerDoneCondition);
        // Every stage, each once and in order.
        Assert.Equal(Enumerable.Range(0, (int)Telemetry.TutorialRecord.Stage.AllFinish + 1), SentStages());
        NoExceptions();
    }

    /// <summary>Uzume's message at the home, once it shows, tapped through till what it leads to is over.</summary>
    static void TapThroughMessage(string message, System.Func<bool> over)
    {
        var window = MapMessageHud.Instance.transform.Find("MapMessageWindow/PosMapMessageWindow/MessageWindow");
        var text = window.Find("TextMessageWindow").GetComponent<TextMeshProUGUI>();
        Until(() => text.text == message);
        Until(() =>
        {
            if (Time.frameCount % 2 == 0) { Input.Tap(0); }
            return over();
        });
    }

    /// <summary>Runs until the active, interactable button at the path (under any object) shows, then taps it.</summary>
    static void Press(string path)
    {
        UnityEngine.UI.Button button = null;
        Assert.True(EngineLoop.RunUntil(() =>
        {
            button = Object.FindObjectsOfType<UnityEngine.UI.Button>().FirstOrDefault(b => b.gameObject.activeInHierarchy && b.interactable && Path(b.transform).EndsWith(path));
            return button != null;
        }, 20f), path);
        EngineLoop.RunFrames(30);
        button.onClick.Invoke();
    }

    static string Path(Transform t)
    {
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }

    static MapActionPoint Point(MapActionPointType type)
    {
        return ActionPointManager.Instance.GetActionPoints().First(p => p.ActionData.MasterData.type_ == type);
    }
}
