using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public partial class QuestFlowTests
{
    /// <summary>
    /// After the start banner the player pauses from the footer's menu (中断する) and resumes: the map follows a walk and
    /// takes a point's tap.
    /// </summary>
    [Fact]
    public void QuestPausedAfterTheBannerResumesToAMovingMap()
    {
        Assert.Empty(MenuFrameTests.Exceptions(() =>
        {
            var paused = Begin(Sally());
            ScenarioSceneContent();
            UntilMovable();
            // The start banner has played and the radar shows; the player opens the gauge's menu, taps pause and 中断する.
            Assert.True(EngineLoop.RunUntil(() => MapBody.GetCache().IsQuestStartAnimation, 10f));
            Assert.True(MapRaderEffect.Instance.transform.Find("UiMapRadarA").gameObject.activeSelf);
            var buttons = MapHud.Instance.Footer.transform.Find("MapBtnGroup");
            buttons.Find("BtnPurify").GetComponent<Button>().onClick.Invoke();
            buttons.Find("MenuBtnGroup/MenuSwitching/QuestInterrupt/BtnApply").GetComponent<Button>().onClick.Invoke();
            Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsOfType<TopDialog>().Any(d => d.IsUse), 5f));
            EngineLoop.RunFrames(2);
            Object.FindObjectsOfType<TopDialog>().First(d => d.IsUse).GetComponentsInChildren<Button>(true).First(b => b.name == "BtnApply").onClick.Invoke();
            Assert.True(EngineLoop.RunUntil(() => paused() != null, 20f));
            Assert.Equal(QuestResultData.FinishReason.Interrupt, paused().Result);

            // The resumed map shows the radar again, follows a walk and takes the inn's tap.
            Begin(new QuestStartDataFromInterrupt(QuestMasterData.Load(1001)));
            ScenarioSceneContent();
            Assert.True(EngineLoop.RunUntil(() => MapBody.IsMovable, 10f));
            Assert.True(MapRaderEffect.Instance.transform.Find("UiMapRadarA").gameObject.activeSelf);
            Walk(new Vector2(0f, 30f));
            TapPoint(ActionPointManager.Instance.GetActionPoints().First(p => p.ActionData.MasterData.id_ == 100102));
        }));
    }
}
