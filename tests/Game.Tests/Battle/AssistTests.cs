using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Model = TargetAITests.Model;

/// <summary>
/// Assists in the allies' phase: an assist whose condition holds plays its command first, within its use limit.
/// </summary>
[Collection("Engine")]
public class AssistTests
{
    public AssistTests(AssetHostFixture host)
    {
        host.UseDataFolder();
    }

    /// <summary>Records the commands played (the game's assist model needs the battle scene's ruler).</summary>
    class AssistModel : IBattleAssistModel<Model>
    {
        public readonly List<string> played_ = new List<string>();
        public IEnumerator WaitForAssistCommand(BattleAssistCharacterData owner, BattleCommandData command)
        {
            played_.Add(command.Data.Id);
            yield return null;
        }
    }

    [Fact]
    public void AssistHealsOnceWhenAnAllyIsLow()
    {
        var battle = new GameObject("Battle").AddComponent<Battle>();
        var host = new GameObject("BattleHost").AddComponent<AssetHostFixture.CoroutineHost>();
        BattleCacheData.Delete(BattleGameData.Type.Quest);
        try
        {
            // The shipped assist 1 heals the party, once, when an ally is below half HP.
            var run = new HeadlessBattle(1);
            var model = new AssistModel();
            host.StartCoroutine(run.Execute(model));
            Assert.True(EngineLoop.RunUntil(() => run.ruler_.CurrentPhase == BattleInfo.Phase.AllyAction));
            EngineLoop.RunFrames(2);
            Assert.Empty(model.played_);

            // Turn 2: the first ally is low.
            run.avatars_[0].Hp = 1;
            foreach (var ally in run.avatars_)
            {
                run.allyPhase_.RequestAction(ally, ally.Data.BasicCommand);
            }
            Assert.True(EngineLoop.RunUntil(() => run.ruler_.TurnNo == 2 && run.ruler_.CurrentPhase == BattleInfo.Phase.AllyAction));
            EngineLoop.RunFrames(2);
            Assert.Equal(new[] { "ASC0001" }, model.played_);
            Assert.Equal(1, run.assists_[0].AssistCommandCount["ASC0001"]);

            // Turn 3: still low, but the use limit is reached.
            foreach (var ally in run.avatars_)
            {
                run.allyPhase_.RequestAction(ally, ally.Data.BasicCommand);
            }
            Assert.True(EngineLoop.RunUntil(() => run.ruler_.TurnNo == 3 && run.ruler_.CurrentPhase == BattleInfo.Phase.AllyAction));
            EngineLoop.RunFrames(2);
            Assert.Single(model.played_);
        }
        finally
        {
            BattleCacheData.Delete(BattleGameData.Type.Quest);
            Object.Destroy(host.gameObject);
            Object.Destroy(battle.gameObject);
            EngineLoop.Step();
        }
    }
}
