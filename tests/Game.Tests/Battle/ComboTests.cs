using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A combo in a battle started as BattleBodyStarter starts it: the allies' hits count up the turn's combo, and the
/// drop step's combo effect (UIEffect) fills the allies' special gauges from the shipped special mana table.
/// </summary>
[Collection("Engine")]
public class ComboTests : BattleSceneTests
{
    public ComboTests(AssetHostFixture host) : base(host)
    {
    }

    [Fact]
    public void HitsMakeACombo()
    {
        BattleRunTests.Start(BattleRunTests.QuestBattle(true), BattleRunTests.Party(1), null);
        var ruler = Battle.GetRuler();
        var allies = ruler.GetAllies(BattleInfo.Team.Ally);
        foreach (var ally in allies)
        {
            BattleCommandTab.RequestAction(ally, ally.Data.BasicCommand);
        }
        Assert.True(EngineLoop.RunUntil(() => ruler.CurrentPhase == BattleInfo.Phase.Counter));
        var mana = allies.Select(a => a.SpecialMana).ToArray();
        // The two basic commands hit once and twice (the shipped BasicCommand rows): a combo of 3.
        Assert.Equal(3, ruler.ThisTurnCombo);

        Assert.True(EngineLoop.RunUntil(() => ruler.CurrentPhase == BattleInfo.Phase.EnemyAction));
        // The shipped special mana table gives 1 at a combo of 3.
        Assert.Equal(mana.Select(m => m + 1), allies.Select(a => a.SpecialMana));
    }
}
