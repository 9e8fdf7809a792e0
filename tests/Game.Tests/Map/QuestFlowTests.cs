using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GoogleMapAPIv2;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using WebServer;
using Xunit;
using WebOperator = Salient.Web.WebOperator;

/// <summary>
/// A quest as the game runs it: MapBodyStarter.Load, then MapBody.StartQuest with the stand-in game server, the
/// shipped data and the GPS stand-in's fix.
/// </summary>
[Collection("Engine")]
public class QuestFlowTests : IDisposable
{
    static readonly Location start_ = new Location(35.690921, 139.700258);
    readonly StandInServer server_ = new StandInServer(StandInServer.FreePort(), "none");

    public QuestFlowTests(AssetHostFixture host)
    {
        host.UseDataFolder();
        server_.Start();
        WebParam.Get().gameServerBaseURL_ = server_.GameUrl;
        WebParam.Get().bralavexBaseURL_ = server_.AccountUrl;
        WebOperator.SetDefault();
        var guestId = Run(WebOperator.RequestGuestId()).guest_id;
        WebOperator.GameServerUrl = Run(WebOperator.Request<Web.ResponseVersionCheck>(guestId, new Web.RequestVersionCheck(), "-1", Application.version)).server_url;
        Run(WebOperator.Request<Web.ResponsePlayerAccountCreate>(guestId, new Web.RequestPlayerAccountCreate { nickname = "Taro", platform = Web.Utility.Platform() }));
        Singleton<UserIdentifier.Body>.Instance.guestId_ = guestId;
        GpsDevice.SetFix((float)start_.latitude_, (float)start_.longitude_, 5f);
    }

    public void Dispose()
    {
        // The map goes with its scene.
        SceneManager.LoadScene("Startup");
        EngineLoop.Step();
        server_.Dispose();
    }

    static T Run<T>(IObservable<T> source)
    {
        T value = default(T);
        var done = false;
        source.Subscribe(x => value = x, e => { throw e; }, () => done = true);
        Assert.True(EngineLoop.RunUntil(() => done));
        return value;
    }

    /// <summary>The map scene loaded as the game loads it; its one object, the loader, stands in for the scene's content.</summary>
    protected static void LoadMap()
    {
        DontDestroyObjects.LoadIfNotExits();
        var done = false;
        var host = new GameObject("TestHost").AddComponent<AssetHostFixture.CoroutineHost>();
        UnityEngine.Object.DontDestroyOnLoad(host.gameObject);
        host.StartCoroutine(Then(MapBodyStarter.Load(), () => done = true));
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "MapBody", 30f));
        new GameObject("MapBodyLoader").AddComponent<MapBodyLoader>();
        Assert.True(EngineLoop.RunUntil(() => done, 30f));
    }

    static IEnumerator Then(IEnumerator routine, Action done)
    {
        yield return routine;
        done();
    }

    protected static QuestStartData Sally()
    {
        var party = new List<QuestCharacterData> { new QuestCharacterData(YaorozuData.Load(10001)) };
        return new QuestStartDataFromSally(QuestMasterData.Load(1001), party, 1, new HelperData(0ul, "helper", 1, false, false));
    }

    [Fact]
    public void QuestStartPlacesActionPointsAroundThePosition()
    {
        LoadMap();
        MapBodyStarter.Start(Sally(), null);
        Assert.True(EngineLoop.RunUntil(() => ActionPointManager.Initialized && ActionPointManager.Instance.GetActionPoints().Any(), 10f));

        // The quest's two points fill its budget inside the play region, which is centred on the fix.
        var region = MapField.Instance.PlayRegion;
        Assert.True(Location.DistanceMeter(start_, region.Center) < 1f);
        var points = ActionPointManager.Instance.GetActionPoints().ToList();
        Assert.Equal(new[] { 100101, 100102 }, points.Select(p => p.ActionData.MasterData.id_).Distinct().OrderBy(i => i));
        Assert.Equal(QuestMasterData.Load(1001).maxApNum_, points.Count);
        Assert.All(points, p => Assert.True(region.Contain(p.InitLocation)));
    }
}
