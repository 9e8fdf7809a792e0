/*
 * Sends the grace-matching creation request through MenuWebUtility for MenuPlayer's account, then
 * reloads the save data to check the matching. Likability rows are added straight into the
 * account's save JSON. The first request fails with the not-enough-grace code because 10002 is at
 * 40. Raising it to 100 lets the second request succeed, and the reloaded bundle then reports the
 * matching.
 */
using System.Text.Json.Nodes;
using Xunit;

/// <summary>A grace matching stamped as MenuGraceMatchingStampAction sends it, and read back with the save data.</summary>
[Collection("Engine")]
public class GraceMatchingServerTests : MenuPlayer
{
    public GraceMatchingServerTests(AssetHostFixture host) : base(host)
    {
    }

    void Likability(int yaorozuId, int value)
    {
        // Appends a row to the save's likability array, so rows are indexed in the order they are
        // added.
        Account.Save["yaorozu_likability"].AsArray().Add(new JsonObject { ["yaorozu_master_id"] = yaorozuId, ["value"] = value });
    }

    [Fact]
    public void AGraceMatchingIsMadeOnlyWhenEachMemberHasItsGraceAndComesBackWithTheSaveData()
    {
        // The shipped matching 1 pairs 10001 and 10002, whose graces come at likability 100.
        Own(Account, 10001);
        Own(Account, 10002);
        Likability(10001, 100);
        Likability(10002, 40);
        var webOp = new MenuWebUtility<Web.RequestYaorozuCreateYaorozuGraceMatching, Web.ResponseYaorozuCreateYaorozuGraceMatching>();
        Run(webOp.ExecuteCoroutine(new Web.RequestYaorozuCreateYaorozuGraceMatching { yaorozu_grace_matching_master_id = 1 }));
        Assert.Equal((int)Web.Rescode.Code.YaorozuGraceMatchingNotEnoughYaorozuGrace, webOp.ErrorCode);

        // Index 1 is 10002's row, the second one added.
        Account.Save["yaorozu_likability"][1]["value"] = 100;
        Run(webOp.ExecuteCoroutine(new Web.RequestYaorozuCreateYaorozuGraceMatching { yaorozu_grace_matching_master_id = 1 }));
        Assert.True(webOp.IsComplete);
        // Rereads the save data, so the bundle reflects what the request stored.
        Load();
        Assert.True(GraceMatchingBundle.Data(1).IsMatching);
        Assert.Equal("焔丸と水鏡", GraceMatchingBundle.Data(1).MasterData.name_);
    }
}
