using System.Linq;
using Xunit;

/// <summary>A battle of an enemy group of two waves, started as BattleBodyStarter starts one.</summary>
[Collection("Engine")]
public class BattleWaveTests : BattleSceneTests
{
    public BattleWaveTests(AssetHostFixture host) : base(host)
    {
    }

    [Fact]
    public void TwoWaveGroupIsFoughtToAWin()
    {
        using var server = TitleFlowTests.StartServer();
        BattleRunTests.StartQuestOnServer(server);
        BattleResult result = null;
        // The shipped group 3: one enemy in the first wave, another in the second.
        BattleRunTests.Start(new BattleGameDataFromQuest(QuestMasterData.Load(1001), 1, 1, 1, 3, true, null, null), BattleRunTests.Party(20), r => result = r);
        Assert.True(BattleRunTests.PlayToResultDialog());
        // Both waves are over, the second one's enemy fallen.
        Assert.Equal(2, Battle.GetRuler().CurrentWaveNo);
        Assert.Equal("ARA0002", ((BattleAragamiData)Battle.GetRuler().GetEnemies(BattleInfo.Team.Ally).Single().Data).AragamiData.masterData_.id_);
        BattleRunTests.ResultDialogOk().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
        Assert.True(BattleRunTests.PlayAuto(() => result != null));
        Assert.Equal(BattleInfo.GameState.Win, result.GameResult);
    }
}
