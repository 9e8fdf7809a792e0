/*
 * Checks how rewards change the loaded player's zenny, rank and spirit-ball balances, and how the
 * shipped experience table converts between experience and level. Also checks the battle and quest
 * experience a character gets when it is built from a save download. The tests read master data
 * from the data folder that the asset host fixture points at. They act on the static LoadUserData
 * player, so each one compares against values it captured first rather than against fixed totals.
 */
using Web;
using Xunit;

[Collection("Engine")]
public class RewardAndExpTests
{
    /// <summary>
    /// Points asset loading at the data folder before each test, because the exp table, quest and
    /// character master data come from there.
    /// </summary>
    public RewardAndExpTests(AssetHostFixture host)
    {
        host.UseDataFolder();
    }

    [Fact]
    public void ARewardAddsZennyRaisesRankAndFillsEachSpiritBallBalance()
    {
        var player = LoadUserData.Player;
        player.Rank = 5;
        var zenny = player.Zenny;
        var free = player.FreeSpiritBall;
        var paid = player.ValueSpiritBall;
        // A reward rank of 3 leaves the current rank of 5 in place, while the later reward's rank
        // of 7 raises it.
        var reward = new Reward { got_zenny = 500, player_rank = 3 };
        reward.free_spirit_balls.Add(new Reward.FreeSpiritBall { item_num = 3 });
        reward.value_spirit_balls.Add(new Reward.ValueSpiritBall { item_num = 2 });

        LoadUserData.ApplyReward(reward);

        Assert.Equal(zenny + 500, player.Zenny);
        Assert.Equal(5, player.Rank);
        Assert.Equal(free + 3, player.FreeSpiritBall);
        Assert.Equal(paid + 2, player.ValueSpiritBall);

        LoadUserData.ApplyReward(new Reward { player_rank = 7 });
        Assert.Equal(7, player.Rank);
    }

    [Fact]
    public void ATakenStockStopsAtZero()
    {
        var player = LoadUserData.Player;
        var paid = player.ValueSpiritBall;
        // Takes ten more free balls than the player holds. The free count stops at 0, and the paid
        // count ends where it was before the first line.
        LoadUserData.User.AddSpiritBall(false, 5);
        Assert.True(LoadUserData.User.AddItem(ItemType.SpiritBall, Reward.SpiritBall.freeSpiritBallId_, -(player.FreeSpiritBall + 10)));
        Assert.Equal(0, player.FreeSpiritBall);
        Assert.Equal(paid, player.ValueSpiritBall);
    }

    [Fact]
    public void TheShippedExpTableMapsExpToLevelsAndBack()
    {
        var table = ExpTableMasterDataBundle.Load();
        // Level 2 starts at 100 exp and level 3 at 210, so 99 is still level 1 and 209 is still
        // level 2.
        Assert.Equal(new[] { 1, 1, 2, 2, 3 }, new[] { table.ExpToLv(0), table.ExpToLv(99), table.ExpToLv(100), table.ExpToLv(209), table.ExpToLv(210) });
        Assert.Equal(331, table.LvToExp(4));
        // A level beyond the table's rows gives 0.
        Assert.Equal(0, table.LvToExp(100000));
    }

    /// <summary>The shipped character 10001 at level 1 with the experience given, as the save download sets it up.</summary>
    static YaorozuData Yaorozu(int exp)
    {
        // Builds its own loader from a download that holds an empty player info and this one
        // character, then reads the character back by id.
        var loader = new LoadUserData();
        loader.SetUp(new ResponseSaveDataDownload
        {
            player_info = new ResponseSaveDataDownload.PlayerInfo(),
            yaorozu = new[] { new ResponseSaveDataDownload.Yaorozu { id = 10001, level = 1, exp = exp } },
        });
        return loader.Data.YaorozuList.GetItemOrDefault(10001).Data;
    }

    [Fact]
    public void EachLivingCharacterGetsBattleExpAndItsRestToTheNextLevel()
    {
        var chara = new BattleYaorozuData(Yaorozu(95));

        // Level 3 at 1.0 gives floor(5 * 1.21) = 6, level 1 at 2.0 gives 10, a missing enemy nothing: 16 at 1.0 (no wins,
        // no exp abilities), 111 in total, level 2 (100), level 3 at 210.
        var enemies = new[] { new AragamiMasterData { level_ = 3, expCoef_ = 1f }, null, new AragamiMasterData { level_ = 1, expCoef_ = 2f } };
        var exp = ExpFormula.CalcBattle(new[] { chara }, enemies, 0);

        // The rest to the next level is the level 3 threshold minus the total: 210 - 111 = 99.
        Assert.Equal(new[] { 16, 10001, 111, 99 }, new[] { exp[0].got_exp, exp[0].yaorozu_id, exp[0].current_total_exp, exp[0].exp_to_rankup });
    }

    [Fact]
    public void QuestExpScalesTheRewardByDifficultyThenByPurify()
    {
        var chara = new QuestCharacterData(Yaorozu(0));

        // Shipped quest 1001: 100 exp, hard adds 5 levels: ceil(100 x 1.1^5) = 162; purify 50 gives x1.5: 243,
        // level 3 (210), level 4 at 331.
        var exp = ExpFormula.CalcQuest(new[] { chara }, QuestMasterData.Load(1001), new MissionMasterData[0], 50, MenuQuestSelect.Difficulty.Hard);

        // The total is 0 + 243 = 243, and the rest to level 4 is 331 - 243 = 88.
        Assert.Equal(new[] { 243, 10001, 243, 88 }, new[] { exp[0].got_exp, exp[0].yaorozu_id, exp[0].current_total_exp, exp[0].exp_to_rankup });
    }
}
