using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The tutorial battle (enemy group 99990100) as the map starts it, with the Scenario scene's message HUD beside it: its
/// ally phase runs the script Tutorial/TutorialBattle, which alone opens the player's input.
/// </summary>
[Collection("Engine")]
public class TutorialBattleTests : BattleSceneTests
{
    public TutorialBattleTests(AssetHostFixture host) : base(host)
    {
    }

    [Fact]
    public void ACommandIsDroppedUntilTheTutorialScriptOpensTheInput()
    {
        // The map's objects that the battle's message takes taps through: the Scenario scene's content and the map's
        // dialog manager.
        QuestFlowTests.ScenarioSceneContent();
        var dialogs = new GameObject("TopDialogManager").AddComponent<TopDialogManager>();
        // Frames of 1/10 s, as BattleRunTests.PlayAuto steps the battle.
        Application.targetFrameRate = 10;
        try
        {
            var battle = new BattleGameDataFromQuest(QuestMasterData.Load(QuestMasterData.tutorialId_), 150, 3, 1, EnemyGroupMasterData.tutorialId_, false, null, null);
            BattleRunTests.Start(battle, BattleRunTests.Party(1, 0, new[] { 10001 }), null, "", LoadSceneMode.Additive);
            var phase = Battle.GetRuler().GetPhaseController<AllyActionPhase<BattleAvatarModel>>(BattleInfo.Phase.AllyAction);
            Assert.IsType<TutorialAllyActionPhase<BattleAvatarModel>>(phase);
            var ally = Battle.GetRuler().GetAllies(BattleInfo.Team.Ally).Single();

            // The script's message waits for its tap: a command given now is dropped, and the ally stays to act.
            var text = MapMessageHud.Instance.transform.Find("BattleMonitorWindow/MonitorText/TextArea/TextMonitorWindow").GetComponent<TMPro.TextMeshProUGUI>();
            Assert.True(EngineLoop.RunUntil(() => text.text.Length > 0));
            BattleCommandTab.RequestAction(ally, ally.Data.BasicCommand);
            EngineLoop.RunFrames(10);
            Assert.False(phase.IsWatingAction(ally));
            Assert.True(ally.IsActable);

            // The message tapped away, the script opens the commands: the same command is taken and the ally acts.
            Assert.True(EngineLoop.RunUntil(() =>
            {
                if (Time.frameCount % 2 == 0) { Input.Tap(); }
                return BattleTutorialManager.IsCommandInputEnable;
            }));
            BattleCommandTab.RequestAction(ally, ally.Data.BasicCommand);
            Assert.True(EngineLoop.RunUntil(() => !ally.IsActable));
            // Its hits fell the enemy: the phase, with the script, ends.
            Assert.True(EngineLoop.RunUntil(() => Battle.GetRuler().CurrentPhase != BattleInfo.Phase.AllyAction));
        }
        finally
        {
            Application.targetFrameRate = -1;
            Object.Destroy(MapMessageHud.Instance.gameObject);
            Object.Destroy(dialogs.gameObject);
        }
    }
}
