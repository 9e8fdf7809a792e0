using System.Linq;
using UnityEngine;
using Xunit;

public partial class QuestFlowTests
{
    /// <summary>
    /// Quest 1002 belongs to the shipped event 1 (in schedule): its inn point, once stayed at, gives the point's 10 event
    /// points, kept by the server and shown in the map's header.
    /// </summary>
    [Fact]
    public void EventQuestsPointGivesEventPoints()
    {
        Begin(Sally(1002));
        ScenarioSceneContent();
        UntilMovable();
        Assert.Equal(1, MapBody.GetGameData().QuestData.InScheduleEventId);

        StayAtTheInn(100202);
        var header = MapHud.Instance.transform.Find("Header/EventPoint");
        Assert.True(EngineLoop.RunUntil(() => header.Find("EventPointVal").GetComponent<TMPro.TextMeshProUGUI>().text == "10", 10f));
        Assert.Equal("+10", header.Find("Layout/GetEventPointVal").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal(10, (int)account_.Save["event_point"].AsArray().Single(x => (int)x["event_id"] == 1)["event_point"]);
    }
}
