using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WebServer;
using Xunit;

/// <summary>
/// The data the home and friend screens load, against the stand-in servers.
/// </summary>
[Collection("Engine")]
public class MenuLoadTests : IDisposable
{
    readonly StandInServer server_ = TitleFlowTests.StartServer();

    public MenuLoadTests(AssetHostFixture host)
    {
        host.UseDataFolder();
    }

    public void Dispose()
    {
        server_.Dispose();
    }

    [Fact]
    public void HomeDataCountsTheMessagesNotOpened()
    {
        TitleFlowTests.CreateAccount("Taro");
        var param = LoadUserData.User.HomeInfoCheckParam;
        AssetHostFixture.Run(MenuHomeInfoCheck.ProcCoroutine(param));
        Assert.Equal(new[] { 1 }, param.messageIds_);

        // The inbox records the message as opened; the next check leaves it out.
        Singleton<MenuLocalDataUtility>.Instance.SetOpenMessageId(new List<int> { 1 });
        Assert.Empty(param.messageIds_);
        AssetHostFixture.Run(MenuHomeInfoCheck.ProcCoroutine(param));
        Assert.Empty(param.messageIds_);
        Singleton<MenuLocalDataUtility>.Instance.SetOpenMessageId(new List<int>());
    }

    [Fact]
    public void TheFollowListComesInPages()
    {
        var friends = Enumerable.Range(0, 12).Select(i => TitleFlowTests.CreateAccount("Friend" + i).uniqueId_).ToList();
        var me = server_.FindAccount(TitleFlowTests.CreateAccount("Taro").guestId_);
        me.Follows.AddRange(friends.Select(ulong.Parse));

        // The friend screen's table: two pages' worth first, then one page a scroll.
        var follows = new MenuFriendFollowData();
        AssetHostFixture.Run(follows.Operate());
        Assert.Equal(10, follows.ParamList.Count);
        Assert.False(follows.IsAllGet);
        AssetHostFixture.Run(follows.Operate());
        Assert.Equal(friends, follows.ParamList.Select(x => x.info_.unique_id.ToString()));
        Assert.True(follows.IsAllGet);
        Assert.Equal(MenuProperty.RelationType.FromMyselfToOther, follows.ParamList[0].relationType_);
    }
}
