using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A battle interrupted during the allies' phase resumes from the local battle cache when started again: statuses
/// restored, the actions already chosen replayed, the turn carried on.
/// </summary>
[Collection("Engine")]
public class BattleCacheTests : BattleSceneTests
{
    // The map hands on its 32-character save secret (16 for the key, 16 for the IV).
    const string Password = "0123456789abcdef0123456789abcdef";

    public BattleCacheTests(AssetHostFixture host) : base(host)
    {
    }

    [Fact]
    public void InterruptedTurnResumesWithStatusesAndChosenActions()
    {
        BattleRunTests.Start(BattleRunTests.QuestBattle(true), BattleRunTests.Party(1, 500), null, Password);
        var first = Battle.GetRuler().GetAllies(BattleInfo.Team.Ally)[0];
        BattleCommandTab.RequestAction(first, first.Data.BasicCommand);
        // The game is killed before the action plays.
        Object.Destroy(Battle.Instance.gameObject);
        EngineLoop.Step();

        BattleRunTests.Start(BattleRunTests.QuestBattle(true), BattleRunTests.Party(1), null, Password);
        var ruler = Battle.GetRuler();
        var allies = ruler.GetAllies(BattleInfo.Team.Ally);
        var enemy = ruler.GetEnemies(BattleInfo.Team.Ally).Single();
        Assert.Equal(1, ruler.TurnNo);
        Assert.All(allies, ally => Assert.Equal(500, ally.Hp));
        Assert.True(EngineLoop.RunUntil(() => enemy.Hp < enemy.MaxHp));
        Assert.False(allies[0].IsActable);
        Assert.True(allies[1].IsActable);
    }
}
