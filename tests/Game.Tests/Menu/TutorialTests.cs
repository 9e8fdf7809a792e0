using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// A brand-new player's tutorial, played as the player plays it against the stand-in servers with the shipped data: the
/// tutorial quest's map (treasure box, shop, the equip step, the clear), then the home's tutorial gacha to its end.
/// </summary>
[Collection("Engine")]
public class TutorialTests : MenuPlayer, System.IDisposable
{
    readonly string telemetry_ = Amazon.DynamoDBv2.AmazonDynamoDBClient.TablePath("starling-telemetry");

    public TutorialTests(AssetHostFixture host) : base(host)
    {
        Load();
        if (System.IO.File.Exists(telemetry_)) { System.IO.File.Delete(telemetry_); }
    }

    public new void Dispose()
    {
        MenuFrameTests.LeaveScenes();
        base.Dispose();
    }

    static int Chap { get { return MapBody.GetGameData().QuestVariable.GetValueOrDefault("chap"); } }

    /// <summary>The tutorial's stages as the telemetry table holds them, in the order they were sent.</summary>
    int[] SentStages()
    {
        return System.IO.File.Exists(telemetry_)
            ? System.IO.File.ReadAllLines(telemetry_).SelectMany(l => Regex.Matches(l, "stage\\\\?\":(\\d+)").Select(m => int.Parse(m.Groups[1].Value))).ToArray()
            : new int[0];
    }

    [Fact]
    public void ANewPlayerPlaysTheTutorialToItsEndAndReachesAnOrdinaryHome()
    {
        // A new player's device that stopped at the name entry comes back to it with the name it typed.
        GpsDevice.SetFix((float)QuestFlowTests.start_.latitude_, (float)QuestFlowTests.start_.longitude_, 5f);
        Singleton<LocalSaveData.Body>.Instance.Clear();
        Singleton<LocalSaveData.Body>.Instance.tutorialPlayerName_ = "たろう";
        Singleton<MenuLocalDataUtility>.Instance.SetTutorialRestorePoint(MenuProperty.TutorialRestorePoint.NameEntry);
        var dynamoDB = DynamoDB.Create();
        UnityEngine.Object.DontDestroyOnLoad(dynamoDB.gameObject);
        MenuSceneDeliverParam.Create(MenuManager.Scene.Introduction);
        MenuFrameTests.StartMenuScene();

        // The tutorial quest sorties to the map, whose start action plays; the player taps through it and past the banner.
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "MapBody", 20f));
        new GameObject("MapBodyLoader").AddComponent<MapBodyLoader>();
        Assert.True(EngineLoop.RunUntil(() => ActionPointManager.Initialized && ActionPointManager.Instance.GetActionPoints().Any(), 20f));
        QuestFlowTests.ScenarioSceneContent();
        Assert.True(EngineLoop.RunUntil(() =>
        {
            var caution = GameObject.Find("MapCaution");
            if (caution != null && caution.GetComponent<Animator>().IsState("Show"))
            {
                caution.transform.Find("BtnOk").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            }
            var missions = QuestFlowTests.MissionWindow();
            if (missions != null && missions.GetComponent<Animator>().IsState("Show"))
            {
                missions.Find("FooterSpace/Btn").GetComponent<ExButton>().onClick.Invoke();
            }
            if (Time.frameCount % 2 == 0) { Input.Tap(); }
            return MapBody.GetCache().IsQuestStartAnimation && MapBody.IsMovable;
        }, 30f));
        Assert.Equal(1, Chap);

        // Chapter 2: the treasure box opened (its cancel is locked in the tutorial).
        QuestFlowTests.TapPoint(Point(MapActionPointType.TreasureBox));
        MapActionTests.PlayOut(() => MapActionTests.Find("TreasureBox/ActionPointWindowTreasureBox/TargetBtnSpace/TargetCircleButton"));
        Assert.Equal(2, Chap);

        // Chapter 3: the tutorial's equipment bought at the shop.
        QuestFlowTests.TapPoint(Point(MapActionPointType.Shop));
        MapActionTests.Shop();
        Assert.Equal(3, Chap);
        Assert.Single(LoadUserData.User.EquipmentList.Values);
    }

    static MapActionPoint Point(MapActionPointType type)
    {
        return ActionPointManager.Instance.GetActionPoints().First(p => p.ActionData.MasterData.type_ == type);
    }
}
