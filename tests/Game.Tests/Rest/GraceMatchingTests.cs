/*
 * Builds user data from a hand-made save response and checks GraceMatchingBundle.IsMatchingData
 * against a pairing of two characters. With 10002 at 40 the pair does not match; AddLikability of
 * 60 brings it to 100 and the pair matches. A pairing that also names 10003, who is not in the
 * party, still fails.
 */
using System.Collections.Generic;
using Web;
using Xunit;

[Collection("Engine")]
public class GraceMatchingTests
{
    public GraceMatchingTests(AssetHostFixture host)
    {
        host.UseDataFolder();
    }

    [Fact]
    public void APairingMatchesOnlyWhenEveryMemberIsPresentAndHasItsGrace()
    {
        var loader = new LoadUserData();
        loader.SetUp(new ResponseSaveDataDownload
        {
            player_info = new ResponseSaveDataDownload.PlayerInfo(),
            yaorozu = new[] { new ResponseSaveDataDownload.Yaorozu { id = 10001, level = 1 }, new ResponseSaveDataDownload.Yaorozu { id = 10002, level = 1 } },
            // Both shipped characters reach their grace at likability 100.
            yaorozu_likability = new[] {
                new ResponseSaveDataDownload.YaorozuLikability { yaorozu_master_id = 10001, value = 100 },
                new ResponseSaveDataDownload.YaorozuLikability { yaorozu_master_id = 10002, value = 40 } },
        });
        var user = loader.Data;
        // The party holds the two characters' Data objects, which AddLikability is expected to
        // update.
        var party = new List<YaorozuData> { user.YaorozuList.GetItemOrDefault(10001).Data, user.YaorozuList.GetItemOrDefault(10002).Data };
        var pair = new GraceMatchingMasterData { yaorozus_ = new[] { 10001, 10002 } };

        Assert.False(GraceMatchingBundle.IsMatchingData(pair, party));
        // 40 + 60 = 100, the grace level for 10002.
        user.AddLikability(10002, 60);
        Assert.True(GraceMatchingBundle.IsMatchingData(pair, party));
        // 10003 is not in the party, so this pairing fails even with both others at their grace.
        Assert.False(GraceMatchingBundle.IsMatchingData(new GraceMatchingMasterData { yaorozus_ = new[] { 10001, 10002, 10003 } }, party));
    }
}
