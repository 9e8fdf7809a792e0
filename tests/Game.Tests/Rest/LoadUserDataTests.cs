/*
 * Checks that LoadUserData.SetUp maps a server save response into UserData: player values,
 * characters, party slots, messages and progress. It also checks that UserData's progress setter
 * only moves forward unless its second argument is false.
 */
using Web;
using Xunit;

[Collection("Engine")]
public class LoadUserDataTests
{
    public LoadUserDataTests(AssetHostFixture host)
    {
        host.UseDataFolder();
    }

    [Fact]
    public void AServerSaveFillsThePlayerCharactersPartiesAndProgress()
    {
        var content = new ResponseSaveDataDownload
        {
            secret = "pw",
            player_prologue_done = true,
            player_info = new ResponseSaveDataDownload.PlayerInfo { rank = 4, zenny = 777, free_spirit_ball = 5, value_spirit_ball = 6 },
            yaorozu = new[] { new ResponseSaveDataDownload.Yaorozu { id = 10001, level = 12, exp = 1591, stock = 1, material_enhance_rank = 1 } },
            yaorozu_party = new[] { new ResponseSaveDataDownload.YaorozuParty { party_id = 2, yaorozu_num = 3, yaorozu_id = 10001, is_battle = 1 } },
            message_list = new[] { 8, 9 },
        };

        var loader = new LoadUserData();
        loader.SetUp(content);
        var user = loader.Data;

        // The response's secret becomes the local save password.
        Assert.Equal("pw", loader.LocalSaveDataPassword);
        // player_prologue_done set to true gives the Prologue step.
        Assert.Equal(MenuProperty.PlayerDone.Prologue, user.PlayerDoneCondition);
        Assert.Equal(new[] { 4, 777, 5, 6 }, new[] { user.Player.Rank, user.Player.Zenny, user.Player.FreeSpiritBall, user.Player.ValueSpiritBall });
        var chara = user.YaorozuList.GetItemOrDefault(10001);
        Assert.Equal(new[] { 12, 1591, 1 }, new[] { chara.Data.Level, chara.Exp, chara.Data.EnhancedRank });
        // party_id 2 and yaorozu_num 3 land at PartyList[1] and slot [2]: one-based in the
        // response and zero-based in the lists.
        Assert.Same(chara, user.PartyList[1].YaorozuList[2]);
        // is_battle 1 marks the character as in a sally.
        Assert.True(chara.InSally);
        Assert.Equal(new[] { 8, 9 }, user.MessageBoxIdList);
    }

    [Fact]
    public void AnEmptyPlaceOfAPartyInBattleStaysEmpty()
    {
        var content = new ResponseSaveDataDownload
        {
            player_info = new ResponseSaveDataDownload.PlayerInfo(),
            yaorozu_party = new[] { new ResponseSaveDataDownload.YaorozuParty { party_id = 1, yaorozu_num = 2, yaorozu_id = 0, is_battle = 1 } },
        };

        var loader = new LoadUserData();
        loader.SetUp(content);
        // yaorozu_id 0 leaves party 1's second slot, [0][1], empty.
        Assert.Null(loader.Data.PartyList[0].YaorozuList[1]);
    }

    [Fact]
    public void ProgressOnlyMovesAlongItsAllowedSteps()
    {
        var user = new UserData();
        user.SetPlayerDoneCondition(MenuProperty.PlayerDone.TutorialGacha);
        user.SetPlayerDoneCondition(MenuProperty.PlayerDone.TutorialQuest);
        // TutorialQuest after TutorialGacha is not taken.
        Assert.Equal(MenuProperty.PlayerDone.TutorialGacha, user.PlayerDoneCondition);
        user.SetPlayerDoneCondition(MenuProperty.PlayerDone.Prologue);
        user.SetPlayerDoneCondition(MenuProperty.PlayerDone.TutorialGacha);
        // Moving back from Prologue to TutorialGacha is ignored.
        Assert.Equal(MenuProperty.PlayerDone.Prologue, user.PlayerDoneCondition);
        user.SetPlayerDoneCondition(MenuProperty.PlayerDone.Chapter_1_1);
        user.SetPlayerDoneCondition(MenuProperty.PlayerDone.None);
        // None does not reset the progress.
        Assert.Equal(MenuProperty.PlayerDone.Chapter_1_1, user.PlayerDoneCondition);
        user.SetPlayerDoneCondition(MenuProperty.PlayerDone.None, false);
        // With false as the second argument, the setter accepts None.
        Assert.Equal(MenuProperty.PlayerDone.None, user.PlayerDoneCondition);
    }
}
