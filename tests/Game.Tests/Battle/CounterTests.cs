using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// An enemy's counter in a battle started as BattleBodyStarter starts it: the allies' hits register them, and the
/// counter phase hits each of them back.
/// </summary>
[Collection("Engine")]
public class CounterTests : BattleSceneTests
{
    public CounterTests(AssetHostFixture host) : base(host)
    {
    }

    [Fact]
    public void DamagedEnemyCountersItsAttackers()
    {
        // The shipped enemy group 2 is ARA0002, whose counter CNT0001 answers damage at the attackers.
        BattleRunTests.Start(new BattleGameDataFromQuest(QuestMasterData.Load(1001), 1, 1, 1, 2, true, null, null), BattleRunTests.Party(1), null);
        var ruler = Battle.GetRuler();
        var allies = ruler.GetAllies(BattleInfo.Team.Ally);
        foreach (var ally in allies)
        {
            BattleCommandTab.RequestAction(ally, ally.Data.BasicCommand);
        }
        Assert.True(EngineLoop.RunUntil(() => ruler.CurrentPhase == BattleInfo.Phase.Counter));
        var hp = allies.Select(a => a.Hp).ToArray();

        Assert.True(EngineLoop.RunUntil(() => ruler.CurrentPhase == BattleInfo.Phase.EnemyAction));
        Assert.All(allies.Zip(hp), pair => Assert.True(pair.First.Hp < pair.Second));
    }
}
