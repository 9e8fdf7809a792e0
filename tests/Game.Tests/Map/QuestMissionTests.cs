using System.Linq;
using UnityEngine;
using Xunit;

public partial class QuestFlowTests
{
    /// <summary>The mission window as the map's mission menu builds it from its prefab.</summary>
    internal static Transform MissionWindow()
    {
        return MapHud.Instance.Footer.transform.Find("Menus/Mission/MapMissionWindow/MapMissionWindow");
    }

    static string[] MissionTexts(string path)
    {
        return MissionWindow().Find("List/Scroll/Viewport/ListLayout/MainMissionSpace").Cast<Transform>().Where(r => r.gameObject.activeSelf)
            .Select(r => r.Find(path).GetComponent<TMPro.TextMeshProUGUI>().text).ToArray();
    }

    /// <summary>
    /// Quest 1002's shipped main missions show in the mission window at its start and again from the mission menu, with
    /// the walk judged from the distance walked.
    /// </summary>
    [Fact]
    public void MissionWindowShowsTheQuestsMissionsWithTheWalkJudged()
    {
        Begin(Sally(1002));
        Assert.True(EngineLoop.RunUntil(() =>
        {
            var caution = GameObject.Find("MapCaution");
            if (caution.GetComponent<Animator>().IsState("Show")) { caution.transform.Find("BtnOk").GetComponent<UnityEngine.UI.Button>().onClick.Invoke(); }
            return MissionWindow() != null && MissionWindow().GetComponent<Animator>().IsState("Show");
        }, 10f));
        Assert.Equal(new[] { "1km歩こう", "1000ゼニーを集めよう" }, MissionTexts("TaskGroup/TextMissionInfo"));
        UntilMovable();
        var game = MapBody.GetGameData();
        var walked = start_.MovedMeterLocation(new Vector2(0f, 30f));
        GpsDevice.SetFix((float)walked.latitude_, (float)walked.longitude_, 5f);
        Assert.True(EngineLoop.RunUntil(() => game.MoveMeter > 0f, 10f));

        MapMissionMenu.ShowMissionMenuOrSkip();
        Assert.True(EngineLoop.RunUntil(() => MissionWindow().GetComponent<Animator>().IsState("Show"), 5f));
        Assert.Equal(MapGameState.Mission, MapBody.GameState);
        Assert.Contains((int)game.MoveMeter + "/1000", MissionTexts("TaskGroup/Progress/Count/TextCount"));
        MissionWindow().Find("FooterSpace/Btn").GetComponent<ExButton>().onClick.Invoke();
        Assert.True(EngineLoop.RunUntil(() => MapBody.GameState != MapGameState.Mission, 5f));
    }
}
