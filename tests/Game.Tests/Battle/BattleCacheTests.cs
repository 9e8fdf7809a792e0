using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Model = TargetAITests.Model;

/// <summary>
/// A battle interrupted during the allies' phase resumes from the local battle cache: statuses restored, the actions
/// already chosen replayed, the turn carried on.
/// </summary>
[Collection("Engine")]
public class BattleCacheTests
{
    public BattleCacheTests(AssetHostFixture host)
    {
        host.UseDataFolder();
    }

    [Fact]
    public void InterruptedTurnResumesWithStatusesAndChosenActions()
    {
        var battle = new GameObject("Battle").AddComponent<Battle>();
        var host = new GameObject("BattleHost").AddComponent<AssetHostFixture.CoroutineHost>();
        BattleCacheData.Delete(BattleGameData.Type.Quest);
        try
        {
            var first = new HeadlessBattle();
            Assert.False(first.cache_.IsRestoreCache);
            var enemyHp = first.game_.WaveList[0].EnemyDataList[0].Status.Hp -= 500;
            first.allies_[1].Status.Hp = 7;
            host.StartCoroutine(first.Execute());
            Assert.True(EngineLoop.RunUntil(() => first.ruler_.CurrentPhase == BattleInfo.Phase.AllyAction));
            var actor = first.avatars_[0];
            first.allyPhase_.RequestAction(actor, actor.Data.BasicCommand);
            Assert.True(EngineLoop.RunUntil(() => ((Model)actor.Model).Actions.Count == 1));
            host.StopAllCoroutines();

            var second = new HeadlessBattle();
            Assert.True(second.cache_.IsRestoreCache);
            Assert.Equal(enemyHp, second.game_.WaveList[0].EnemyDataList[0].Status.Hp);
            Assert.Equal(7, second.allies_[1].Status.Hp);

            host.StartCoroutine(second.Execute());
            Assert.True(EngineLoop.RunUntil(() => second.ruler_.CurrentPhase == BattleInfo.Phase.AllyAction));
            Assert.Equal(1, second.ruler_.TurnNo);
            Assert.Equal(actor.Data.BasicCommand.Data.Id, Assert.Single(((Model)second.avatars_[0].Model).Actions).Data.Id);
            Assert.False(second.avatars_[0].IsActable);
            Assert.True(second.avatars_[1].IsActable);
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
