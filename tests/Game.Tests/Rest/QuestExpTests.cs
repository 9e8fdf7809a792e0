using Web;
using Xunit;

[Collection("Engine")]
public class QuestExpTests
{
    public QuestExpTests(AssetHostFixture host)
    {
        host.UseDataFolder();
    }

    [Fact]
    public void QuestExpScalesTheRewardByDifficultyThenByPurify()
    {
        var loader = new LoadUserData();
        loader.SetUp(new ResponseSaveDataDownload
        {
            player_info = new ResponseSaveDataDownload.PlayerInfo(),
            yaorozu = new[] { new ResponseSaveDataDownload.Yaorozu { id = 10001, level = 1 } },
        });
        var chara = new QuestCharacterData(loader.Data.YaorozuList.GetItemOrDefault(10001).Data);

        // Shipped quest 1001: 100 exp, hard adds 5 levels: ceil(100 x 1.1^5) = 162; purify 50 gives x1.5: 243,
        // level 3 (210), level 4 at 331.
        var exp = ExpFormula.CalcQuest(new[] { chara }, QuestMasterData.Load(1001), new MissionMasterData[0], 50, MenuQuestSelect.Difficulty.Hard);

        Assert.Equal(new[] { 243, 10001, 243, 88 }, new[] { exp[0].got_exp, exp[0].yaorozu_id, exp[0].current_total_exp, exp[0].exp_to_rankup });
    }
}
