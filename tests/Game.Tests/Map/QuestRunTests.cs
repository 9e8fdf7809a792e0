using System;
using System.Linq;
using GoogleMapAPIv2;
using UnityEngine;
using Xunit;

/// <summary>
/// A quest's start, relocation and end as the player meets them on the map: the GPS retry, a resume with an empty
/// party place and no helper, the header's relocation after a long walk and a retire (the set-up of QuestFlowTests).
/// </summary>
[Collection("Engine")]
public class QuestRunTests : IDisposable
{
    readonly QuestFlowTests quest_;

    public QuestRunTests(AssetHostFixture host)
    {
        quest_ = new QuestFlowTests(host);
    }

    public void Dispose()
    {
        quest_.Dispose();
    }

    /// <summary>Taps the yes button of the first dialog the map shows.</summary>
    static void TapYes()
    {
        Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectsOfType<TopDialog>().Any(d => d.IsUse), 20f));
        EngineLoop.RunFrames(2);
        UnityEngine.Object.FindObjectsOfType<TopDialog>().First(d => d.IsUse).GetComponentsInChildren<UnityEngine.UI.Button>(true).First(b => b.name == "BtnApply").onClick.Invoke();
    }

    [Fact]
    public void GpsRetryWaitsForTheFixAgain()
    {
        // No fix at the start: the map asks, the player taps Retry once the receiver has a fix again.
        Input.location.isEnabledByUser = false;
        QuestResultData result = null;
        QuestFlowTests.LoadMap();
        MapBodyStarter.Start(QuestFlowTests.Sally(), r => result = r);
        var start = QuestFlowTests.start_;
        TapYesAfter(() => GpsDevice.SetFix((float)start.latitude_, (float)start.longitude_, 5f));
        Assert.True(EngineLoop.RunUntil(() => ActionPointManager.Initialized && ActionPointManager.Instance.GetActionPoints().Any(), 20f));
        Assert.Null(result);
    }

    static void TapYesAfter(Action before)
    {
        Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectsOfType<TopDialog>().Any(d => d.IsUse), 30f));
        before();
        TapYes();
    }

    [Fact]
    public void ATwoMemberPartysQuestWithoutAHelperResumes()
    {
        // Party 1's third place is emptied; the quest sets out with the two members and, as the map's testers start
        // one, a helper without a character.
        quest_.account_.Save["yaorozu_party"][2]["yaorozu_id"] = 0;
        AssetHostFixture.Run(Singleton<LoadUserData>.Instance.Load());
        var party = Singleton<LoadUserData>.Instance.Data.PartyList.First(p => p.UniqueId == 1);
        var members = party.YaorozuList.Where(y => y != null).Select(y => new QuestCharacterData(y.Data)).ToList();
        var quest = QuestMasterData.Load(1001);
        var sally = new QuestStartDataFromSally(quest, members, party.UniqueId, new HelperData(0UL, "test", 1, false, false));
        QuestFlowTests.Finish(QuestResultData.FinishReason.Interrupt, QuestFlowTests.Begin(sally));

        QuestFlowTests.Begin(new QuestStartDataFromInterrupt(quest));
        Assert.Equal(2, MapBody.GetGameData().PartyList.Count);
    }

    [Fact]
    public void RelocationAfterALongWalkPlacesThePointsAroundThePlayer()
    {
        QuestFlowTests.Begin(QuestFlowTests.Sally());
        QuestFlowTests.UntilMovable();
        var before = QuestFlowTests.Points();

        // The player walks 950 m north (in steps, at a walker's pace) and, ten minutes after the set-up, taps the
        // header's relocation.
        for (var step = 1; step <= 19; step++)
        {
            var at = QuestFlowTests.start_.MovedMeterLocation(new Vector2(0f, 50f * step));
            GpsDevice.SetFix((float)at.latitude_, (float)at.longitude_, 5f);
            Assert.True(EngineLoop.RunUntil(() => Location.DistanceMeter(at, MapField.GetLastLocation()) < 1f, 10f));
        }
        var here = MapField.GetLastLocation();
        MapBody.GetCacheData().SetMapRegionSetUpTime(DateTime.Now.AddMinutes(-11));
        var relocation = MapHud.Instance.transform.Find("Header/Relocation/BtnRelocation").GetComponent<UnityEngine.UI.Button>();
        Assert.True(EngineLoop.RunUntil(() => relocation.interactable, 10f));
        relocation.onClick.Invoke();
        TapYes();

        // The search runs off the main thread; the new points stand once the map is shown again.
        Assert.True(EngineLoop.RunUntil(() => ActionPointManager.Instance.LastSearchResult == ActionPointManager.SearchResult.Replaced && !MapBody.UnderAnimation, 20f));
        Assert.True(Location.DistanceMeter(here, MapField.Instance.PlayRegion.Center) < 1f);
        var after = QuestFlowTests.Points();
        Assert.Equal(before.Count, after.Count);
        Assert.All(after, l => Assert.True(MapField.Instance.PlayRegion.Contain(l)));
        Assert.Empty(after.Intersect(before));
    }

    [Fact]
    public void RetireEndsTheQuest()
    {
        var result = QuestFlowTests.Begin(QuestFlowTests.Sally());
        QuestFlowTests.UntilMovable();
        MapBody.Instance.QuestFinish(QuestResultData.FinishReason.Retire);

        // A free quest's failure offers to follow the helper; the player declines.
        Assert.True(EngineLoop.RunUntil(() => GameObject.Find("ResultFriend") != null, 20f));
        GameObject.Find("ResultFriend").transform.Find("BtnSpace/LayoutItem/BtnCancel").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Assert.True(EngineLoop.RunUntil(() => result() != null, 20f));
        Assert.Equal(QuestResultData.FinishReason.Failed, result().Result);
        Assert.Equal(0, quest_.account_.QuestId);
    }
}
