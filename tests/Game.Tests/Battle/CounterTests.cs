using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// An enemy's counter table: a hit registers its attacker, and the counter phase plays the counter at it.
/// </summary>
[Collection("Engine")]
public class CounterTests
{
    public CounterTests(AssetHostFixture host)
    {
        host.UseDataFolder();
    }

    [Fact]
    public void DamagedEnemyCountersItsAttacker()
    {
        var battle = new GameObject("Battle").AddComponent<Battle>();
        try
        {
            var ruler = new BattleRuler<TargetAITests.Model>(new BattleEventHandler<TargetAITests.Model>());
            var ally = TargetAITests.Ally(ruler, 10001);
            // The shipped ARA0002 answers any damage with its body blow (counter CNT0001).
            var data = new BattleAragamiData(new AragamiData(AragamiMasterData.Load("ARA0002")));
            data.Team = BattleInfo.Team.Enemy;
            data.AlignmentOrder = 1;
            var model = new TargetAITests.Model();
            var enemy = new BattleAragamiAvatar<TargetAITests.Model>(ruler, data, model);
            ruler.Initialize(new BattleWaveData[0], new BattleMemberList<TargetAITests.Model>(new List<BattleAvatar<TargetAITests.Model>> { ally }),
                             new BattleCacheHolder<TargetAITests.Model> { CacheData = new BattleCacheData() });
            ruler.Members.SetEnemy(new List<BattleAvatar<TargetAITests.Model>> { enemy });
            var turn = new TurnInfo<TargetAITests.Model>(ruler);

            AssetHostFixture.Run(new CounterPhase<TargetAITests.Model>().Execute(turn));
            Assert.Empty(model.Actions);

            ally.ExecuteHit(enemy, ally.Data.BasicCommand, Vector3.zero);
            Assert.True(enemy.Hp < enemy.MaxHp);
            AssetHostFixture.Run(new CounterPhase<TargetAITests.Model>().Execute(turn));

            Assert.Equal("ARC0003", Assert.Single(model.Actions).Data.Id);
            Assert.Equal(new[] { ally }, model.CounterTargets);
        }
        finally
        {
            Object.Destroy(battle.gameObject);
            EngineLoop.Step();
        }
    }
}
