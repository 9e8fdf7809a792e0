using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A new player's introduction in the Menu scene: the tutorial's map action asks the name, which the game checks and
/// sends, with the shipped views, map action and prohibited words against the stand-in web server.
/// </summary>
[Collection("Engine")]
public class IntroductionTests : MenuPlayer, System.IDisposable
{
    public IntroductionTests(AssetHostFixture host) : base(host)
    {
        Load();
    }

    public new void Dispose()
    {
        MenuFrameTests.LeaveScenes();
        base.Dispose();
    }

    [Fact]
    public void TheIntroductionAsksTheNameRefusesAnEmptyAndAProhibitedOneAndSendsTheName()
    {
        // A device that has not played the introduction yet comes from the title to it.
        Singleton<LocalSaveData.Body>.Instance.Clear();
        MenuSceneDeliverParam.Create(MenuManager.Scene.Introduction);
        MenuFrameTests.StartMenuScene();
        EngineLoop.Step();
        // The Scenario scene that MenuRoot loads holds the message HUD with its input window (the scene is not
        // written), whose field's font draws the kana.
        QuestFlowTests.ScenarioSceneContent();
        var window = MapMessageHud.Instance.transform.Find("MapInputWindow/PosInputWindow/InputWindow");
        var field = window.Find("InputField").GetComponent<TMP_InputField>();
        field.fontAsset = ScriptableObject.CreateInstance<TMP_FontAsset>();
        JsonUtility.FromJsonOverwrite("{\"characters_\": \"" + new string(Enumerable.Range(0x3041, 0x53).Select(c => (char)c).ToArray()) + "\"}", field.fontAsset);
        Assert.True(EngineLoop.RunUntil(() => window.gameObject.activeInHierarchy));
        Assert.NotNull(MenuRoot.Instance.transform.Find("MenuManager/IntroductionRoot/BgTutorial"));
        var ok = window.Find("BtnOk").GetComponent<Button>();

        foreach (var refused in new[] { string.Empty, "ばか" })
        {
            field.text = refused;
            field.onEndEdit.Invoke(field.text);
            Assert.False(ok.interactable);
        }
        Assert.Equal(string.Empty, field.text);
        field.text = "たろう";
        field.onEndEdit.Invoke(field.text);
        Assert.True(ok.interactable);
        EngineLoop.RunFrames(90);
        ok.onClick.Invoke();

        Assert.True(EngineLoop.RunUntil(() => Account.Nickname == "たろう"));
        Assert.True(EngineLoop.RunUntil(() => Singleton<MenuLocalDataUtility>.Instance.GetTutorialRestorePoint() == MenuProperty.TutorialRestorePoint.IntroEnd));
        Assert.Equal("たろう", LoadUserData.Player.Name);
    }

    [Fact]
    public void AfterTheNameTheTutorialQuestStartsWithItsBattleBeforeTheStartBanner()
    {
        // A new player's device that stopped at the name entry comes back to it with the name it typed.
        GpsDevice.SetFix((float)QuestFlowTests.start_.latitude_, (float)QuestFlowTests.start_.longitude_, 5f);
        Singleton<LocalSaveData.Body>.Instance.Clear();
        Singleton<LocalSaveData.Body>.Instance.tutorialPlayerName_ = "たろう";
        Singleton<MenuLocalDataUtility>.Instance.SetTutorialRestorePoint(MenuProperty.TutorialRestorePoint.NameEntry);
        MenuSceneDeliverParam.Create(MenuManager.Scene.Introduction);
        MenuFrameTests.StartMenuScene();

        // The name is sent, then the tutorial quest sorties to the Game scene, whose loader stands in for its content.
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "MapBody", 20f));
        new GameObject("MapBodyLoader").AddComponent<MapBodyLoader>();
        Assert.True(EngineLoop.RunUntil(() => ActionPointManager.Initialized && ActionPointManager.Instance.GetActionPoints().Any(), 20f));
        Assert.Equal("たろう", Account.Nickname);
        Assert.Equal(QuestMasterData.tutorialId_, Account.QuestId);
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

        // Each turn the script's message waits for its tap, then opens the commands; the player taps the attack button
        // once it takes taps, and closes the win's result with its OK. Frames of 1/10 s, as the battle tests step it.
        var monitor = MapMessageHud.Instance.transform.Find("BattleMonitorWindow/MonitorText/TextArea/TextMonitorWindow").GetComponent<TextMeshProUGUI>();
        var opened = false;
        Application.targetFrameRate = 10;
        try
        {
            Assert.True(EngineLoop.RunUntil(() =>
            {
                if (!SceneManager.GetSceneByName("BattleBody").isLoaded) { return true; }
                var attack = Battle.Instance.HudManager.CharaMenu.GetComponentsInChildren<ExButton>().FirstOrDefault(b => b.name.StartsWith("BtnCommandAtk"));
                if (!BattleTutorialManager.IsCommandInputEnable && monitor.text.Length > 0 && Time.frameCount % 2 == 0) { Input.Tap(); }
                if (attack != null && attack.IsInteractable())
                {
                    opened = true;
                    attack.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                }
                var ok = BattleRunTests.ResultDialog().N(d => d.Find("BtnHorizontalLayout/BtnLayoutItem01/Btn").GetComponent<Button>());
                if (ok != null && ok.interactable) { ok.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null)); }
                return false;
            }, 60f));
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
    }
}
