using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The yaorozu box and party screens against the stand-in servers. Their prefabs are not written, so the tests
/// drive the logic the screens call, as they call it.
/// </summary>
[Collection("Engine")]
public class YaorozuTests : MenuPlayer
{
    public YaorozuTests(AssetHostFixture host) : base(host)
    {
        Own(Account, 10001);
        Own(Account, 10002);
        Load();
    }

    [Fact]
    public void AYaorozuIsEnhancedToTheNextRankOfItsTable()
    {
        var yaorozu = LoadUserData.User.YaorozuList.GetItemOrDefault(10001).Data;
        var next = new MenuYaorozuEnhanceList(new GameObject("Detail").transform, yaorozu).NextInfo;
        var webOp = new MenuWebUtility<Web.RequestYaorozuCompound, Web.ResponseYaorozuCompound>();
        Run(webOp.ExecuteCoroutine(new Web.RequestYaorozuCompound { target_yaorozu_id = yaorozu.MasterId, target_rank = next.MasterData.rank_ }));

        Assert.True(webOp.IsComplete);
        Load();
        Assert.Equal(1, LoadUserData.User.YaorozuList.GetItemOrDefault(10001).Data.EnhancedRank);
        Run(webOp.ExecuteCoroutine(new Web.RequestYaorozuCompound { target_yaorozu_id = yaorozu.MasterId, target_rank = next.MasterData.rank_ }));
        Assert.Equal((int)Web.Rescode.Code.YaorozuEnhanceInvalidRank, webOp.ErrorCode);
    }

    [Fact]
    public void ASoldYaorozuLeavesTheServerAndTheBox()
    {
        Run(MenuYaorozuDisposalDialog.Sell(new List<MenuCharacterData> { LoadUserData.User.YaorozuList.GetItemOrDefault(10001) }));

        Assert.False(LoadUserData.User.YaorozuList.Exists(10001));
        Assert.Equal(new[] { 10002 }, Account.Save["yaorozu"].AsArray().Select(x => (int)x["id"]));
    }
}
