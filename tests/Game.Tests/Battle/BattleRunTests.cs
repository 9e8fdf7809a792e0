using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// A battle as the game starts one: the "BattleBody" scene loaded by BattleBodyStarter, battle data from a quest's
/// master data, Battle.StartGame and the ruler's turns, on the engine stand-in with the shipped data.
/// </summary>
[Collection("Engine")]
public class BattleRunTests : BattleSceneTests
{
    public BattleRunTests(AssetHostFixture host) : base(host)
    {
    }

    /// <summary>
    /// The screen fade that a scene of the game holds (kept over scene loads): its overlays' animators go to "Show" on
    /// the trigger "In" and to "Hide" on "Out".
    /// </summary>
    internal static GameObject FadeScene()
    {
        var fade = new GameObject("FadeManager");
        Object.DontDestroyOnLoad(fade);
        foreach (var path in new[] { "UiEncounterA", "UiEncounterEndA", "UiTransitionQuestA/Transition", "UiTransitionBattleStageA/Transition", "UiTransitionHomeA/Transition" })
        {
            var node = fade.transform;
            foreach (var name in path.Split('/'))
            {
                var child = node.Find(name) ?? new GameObject(name).transform;
                child.SetParent(node, false);
                node = child;
            }
            var controller = new RuntimeAnimatorController();
            JsonUtility.FromJsonOverwrite("{\"defaultState_\": \"Hide\", \"transitions_\": [{\"trigger\": \"In\", \"to\": \"Show\"}, {\"trigger\": \"Out\", \"to\": \"Hide\"}]}", controller);
            node.gameObject.AddComponent<Animator>().runtimeAnimatorController = controller;
        }
        var tapGuard = new GameObject("TapGuard");
        tapGuard.transform.SetParent(fade.transform, false);
        tapGuard.AddComponent<UnityEngine.UI.Image>();
        tapGuard.AddComponent<Tapguard>();
        var blackFade = new GameObject("BlackFade");
        blackFade.transform.SetParent(fade.transform, false);
        blackFade.AddComponent<UnityEngine.UI.Image>();
        fade.AddComponent<FadeManager>();
        return fade;
    }

    /// <summary>
    /// BattleBodyStarter.Load; the scene's content, the battle loader, is put on a GameObject once the stand-in has
    /// loaded the scene (it loads no content). Loaded additively, as the map's battles load it, the scene before stays.
    /// </summary>
    internal static void LoadBattleScene(LoadSceneMode mode = LoadSceneMode.Single)
    {
        var loaded = false;
        var previousScene = new GameObject("PreviousScene");
        BattleBodyStarter.LoadMode = mode;
        Observable.FromCoroutine(() => BattleBodyStarter.Load(FadeManager.FadeType.MAP_BATTLE_FADE_OUT)).Subscribe(_ => loaded = true);
        Assert.True(EngineLoop.RunUntil(() => (previousScene == null) == (mode == LoadSceneMode.Single) && SceneManager.GetSceneByName("BattleBody").isLoaded));
        new GameObject("BattleBody").AddComponent<BattleBodyLoader>();
        Assert.True(EngineLoop.RunUntil(() => loaded));
    }

    /// <summary>The quest's party (10001 and 10002 unless given) as MapBattle hands it on, each member with the HP it has left on the map and the experience of its level.</summary>
    internal static BattlePartyMemberData Party(int level, int hp = 0, int[] ids = null)
    {
        var party = new List<BattleCharacterData>();
        foreach (var id in ids ?? new[] { 10001, 10002 })
        {
            var yaorozu = new YaorozuData(YaorozuMasterData.Load(id));
            yaorozu.SetLevel(level);
            yaorozu.Exp = ExpTableMasterDataBundle.Load().values_[level - 1].sum_;
            var member = new QuestCharacterData(yaorozu);
            if (hp > 0)
            {
                member.Status.Hp = hp;
            }
            party.Add(member.GetBattleCharacterData());
        }
        return new BattlePartyMemberData(party);
    }

    /// <summary>The battle of the shipped quest's enemy group, as MapBattle builds it for a map action.</summary>
    internal static BattleGameData QuestBattle(bool continuable)
    {
        return new BattleGameDataFromQuest(QuestMasterData.Load(1001), 1, 1, 1, 1, continuable, null, null);
    }

    /// <summary>Starts the battle as BattleBodyStarter does, up to the allies' first phase.</summary>
    internal static void Start(BattleGameData battle, BattlePartyMemberData party, System.Action<BattleResult> onFinished, string cachePassword = "", LoadSceneMode mode = LoadSceneMode.Single)
    {
        LoadBattleScene(mode);
        BattleBodyStarter.Start(battle, party, cachePassword, onFinished);
        Assert.True(EngineLoop.RunUntil(() => Battle.GetRuler() != null && Battle.GetRuler().CurrentPhase == BattleInfo.Phase.AllyAction));
    }

    /// <summary>
    /// Plays the battle in auto mode, switched on with the HUD's toggle as the player does, until done. The battle
    /// waits on the stand-in clock only, so frames of 1/10 s are stepped with no pause between them.
    /// </summary>
    internal static bool PlayAuto(System.Func<bool> done)
    {
        SwitchAutoOn();
        var frameRate = Application.targetFrameRate;
        Application.targetFrameRate = 10;
        try
        {
            for (var frame = 0; frame < 10000 && !done(); frame++)
            {
                EngineLoop.Step();
            }
            return done();
        }
        finally
        {
            Application.targetFrameRate = frameRate;
        }
    }

    /// <summary>Switches the battle's auto mode on with the HUD's toggle, as the player does.</summary>
    internal static void SwitchAutoOn()
    {
        Battle.Instance.HudManager.Footer.transform.Find("TglAuto").GetComponent<UnityEngine.UI.Toggle>().isOn = true;
    }

    /// <summary>The player's quest 1001, started on the game server with the party's characters owned.</summary>
    internal static WebServer.Account StartQuestOnServer(WebServer.StandInServer server)
    {
        var account = server.FindAccount(TitleFlowTests.CreateAccount("Taro").guestId_);
        MenuPlayer.Own(account, 10001);
        MenuPlayer.Own(account, 10002);
        AssetHostFixture.Run(new QuestWebOperator<Web.ResponseQuestStart>(new Web.RequestQuestStart { quest_id = 1001, yaorozu_party_id = 1 }));
        return account;
    }

    /// <summary>The win's result dialog, once the battle shows it.</summary>
    internal static Transform ResultDialog()
    {
        return Battle.Instance.DialogManager.transform.Find("Result/Basic/BattleResult");
    }

    /// <summary>The result dialog's OK button.</summary>
    internal static UnityEngine.UI.Button ResultDialogOk()
    {
        return ResultDialog().Find("BtnHorizontalLayout/BtnLayoutItem01/Btn").GetComponent<UnityEngine.UI.Button>();
    }

    /// <summary>Plays on auto until the result dialog takes its OK.</summary>
    internal static bool PlayToResultDialog()
    {
        return PlayAuto(() => ResultDialog() != null && ResultDialogOk().interactable);
    }

    [Fact]
    public void StartsAsBattleBodyStarterDoes()
    {
        Start(QuestBattle(true), Party(1), null);
        // The battle is set up and its ruler runs the turns: the allies' phase waits for their commands.
        Assert.Equal(2, Battle.GetRuler().GetAllies(BattleInfo.Team.Ally).Count());
        Assert.Equal("ARA0001", ((BattleAragamiData)Battle.GetRuler().GetEnemies(BattleInfo.Team.Ally).Single().Data).AragamiData.masterData_.id_);
    }

    [Fact]
    public void HudShowsEachAllysHpAndSpFromTheStart()
    {
        Start(QuestBattle(true), Party(1), null);
        // Each ally's command tab labels its HP and SP gauges before either changes.
        Assert.All(Battle.GetRuler().GetAllies(BattleInfo.Team.Ally), ally =>
        {
            var tab = Battle.Instance.HudManager.CharaMenu.GetComandTabFrom(ally);
            Assert.Equal(ally.Hp.ToString(), tab.HpGauge.text_.text);
            Assert.Equal(ally.Sp.ToString(), tab.SpGauge.text_.text);
        });
    }

    [Fact]
    public void AutoBattleRunsToAWin()
    {
        using var server = TitleFlowTests.StartServer();
        var account = StartQuestOnServer(server);
        // A party of every character that ships in the master data (each has its battle model).
        var shipped = System.IO.Directory.GetFiles(System.IO.Path.Combine(server.MasterDataFolder, "Yaorozu")).Select(file => int.Parse(System.IO.Path.GetFileName(file).Split('.')[0])).Order().ToArray();
        MenuPlayer.Own(account, 10003);
        BattleResult result = null;
        Start(QuestBattle(true), Party(20, 0, shipped), r => result = r);
        // The win's rewards are shown in the result dialog, closed with its OK button.
        Assert.True(PlayToResultDialog());
        var dialog = ResultDialog();
        Assert.All(Battle.GetRuler().GetEnemies(BattleInfo.Team.Ally), enemy => Assert.True(enemy.IsDead));
        Assert.Equal("100", dialog.Find("FrameZenny/ZennyCount").GetComponent<TMPro.TextMeshProUGUI>().text);
        ResultDialogOk().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
        Assert.True(PlayAuto(() => result != null));
        Assert.Equal(BattleInfo.GameState.Win, result.GameResult);
        Assert.All(result.AllyDatas, ally => Assert.True(ally.Status.Hp > 0));
        // The fallen enemy's zenny and experience (a level 5 enemy's), given by the server for what the battle reported.
        Assert.Equal(100, result.Zenny);
        Assert.Equal(1100, (int)account.PlayerInfo["zenny"]);
        Assert.Equal(new[] { 7, 7, 7 }, result.BattleReward.rewards.exp.Select(exp => exp.got_exp));
    }

    [Fact]
    public void AutoBattleRunsToALoss()
    {
        BattleResult result = null;
        // A battle that can't be continued (no continue dialog) ends when the allies fall.
        Start(QuestBattle(false), Party(1, 1), r => result = r);
        Assert.True(PlayAuto(() => result != null));
        Assert.Equal(BattleInfo.GameState.Lose, result.GameResult);
        Assert.All(result.AllyDatas, ally => Assert.Equal(0, ally.Status.Hp));
    }
}
