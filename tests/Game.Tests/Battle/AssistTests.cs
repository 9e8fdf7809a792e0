using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// An assist in a battle started as BattleBodyStarter starts it: at the allies' phase an assist whose condition holds
/// plays its command through the game's assist model, within its use limit.
/// </summary>
[Collection("Engine")]
public class AssistTests : BattleSceneTests
{
    public AssistTests(AssetHostFixture host) : base(host)
    {
    }

    [Fact]
    public void AssistHealsALowPartyOnce()
    {
        // The shipped assist 1 heals the party, once, when an ally is below half HP; the party comes in with 1 HP.
        var party = new BattlePartyMemberData(BattleRunTests.Party(1, 1).PartyList, new List<AssistCharacterData> { AssistCharacterData.Load(1) });
        BattleRunTests.Start(BattleRunTests.QuestBattle(true), party, null);
        var ruler = Battle.GetRuler();
        var allies = ruler.GetAllies(BattleInfo.Team.Ally);
        Assert.True(EngineLoop.RunUntil(() => allies.All(a => a.Hp > 1)));
        Assert.Equal(1, party.AssistCharaList[0].AssistCommandCount["ASC0001"]);

        foreach (var ally in allies)
        {
            BattleCommandTab.RequestAction(ally, ally.Data.BasicCommand);
        }
        Assert.True(EngineLoop.RunUntil(() => ruler.CurrentPhase == BattleInfo.Phase.TurnEnd));
        foreach (var ally in allies)
        {
            ally.Hp = 1;
        }
        Assert.True(EngineLoop.RunUntil(() => ruler.TurnNo == 2 && ruler.CurrentPhase == BattleInfo.Phase.AllyAction));
        EngineLoop.RunFrames(60);
        Assert.All(allies, ally => Assert.Equal(1, ally.Hp));
        Assert.Equal(1, party.AssistCharaList[0].AssistCommandCount["ASC0001"]);
    }
}
