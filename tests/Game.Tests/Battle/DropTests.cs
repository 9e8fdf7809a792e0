/*
 * Builds one ARA0001 enemy avatar on the presentation-free TargetAITests.Model and feeds it to a
 * BattleDropItemHolder three times. It checks that a repeated first argument adds nothing and that
 * a new one adds a drop again.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Drops gathered when enemies fall, with the battle object present for its random numbers.
/// </summary>
[Collection("Engine")]
public class DropTests
{
    public DropTests(AssetHostFixture host)
    {
        host.UseDataFolder();
    }

    [Fact]
    public void EachFallenEnemyDropsItsZennyOnce()
    {
        // The Battle component is destroyed in the finally block; the frame step lets that
        // deferred Destroy take effect before another test runs.
        var battle = new GameObject("Battle").AddComponent<Battle>();
        try
        {
            var ruler = new BattleRuler<TargetAITests.Model>(new BattleEventHandler<TargetAITests.Model>());
            var data = new BattleAragamiData(new AragamiData(AragamiMasterData.Load("ARA0001")));
            data.Team = BattleInfo.Team.Enemy;
            data.AlignmentOrder = 1;
            var enemy = new BattleAragamiAvatar<TargetAITests.Model>(ruler, data, new TargetAITests.Model());
            var holder = new BattleDropItemHolder();

            // Argument 0 gives one drop, 0 again gives none, and 1 gives one more, so two drops of
            // 100 zenny total 200.
            Assert.Single(holder.AddDropItemsBy(0, new BattleAvatar<TargetAITests.Model>[] { enemy }));
            Assert.Empty(holder.AddDropItemsBy(0, new BattleAvatar<TargetAITests.Model>[] { enemy }));
            Assert.Single(holder.AddDropItemsBy(1, new BattleAvatar<TargetAITests.Model>[] { enemy }));

            // The shipped enemy drops 100 zenny and never an item.
            Assert.Equal(200, holder.Zenny);
            Assert.Equal(0, holder.DropItemNum);
            Assert.Equal(new[] { "ARA0001", "ARA0001" }, System.Array.ConvertAll(holder.ToWeb(), g => g.aragami_id));
        }
        finally
        {
            Object.Destroy(battle.gameObject);
            EngineLoop.Step();
        }
    }
}
