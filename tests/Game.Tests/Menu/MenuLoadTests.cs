using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WebServer;
using Xunit;

/// <summary>
/// The menu's load steps, started by MenuManager.LoadStart as the screens' buttons do, and the data the home and
/// friend screens load, against the stand-in servers.
/// </summary>
[Collection("Engine")]
public class MenuLoadTests : IDisposable
{
    readonly StandInServer server_ = TitleFlowTests.StartServer();
    readonly MenuManager manager_;

    public MenuLoadTests(AssetHostFixture host)
    {
        host.UseDataFolder();
        manager_ = new GameObject("MenuManager").AddComponent<MenuManager>();
        // Its Start and Update make the screens, whose prefabs are not here; the load steps run on it as coroutines.
        manager_.enabled = false;
    }

    public void Dispose()
    {
        server_.Dispose();
        UnityEngine.Object.Destroy(manager_.gameObject);
        EngineLoop.Step();
    }

    MenuManager.Operate Load(MenuManager.Scene scene)
    {
        Assert.True(MenuManager.LoadStart(scene));
        Assert.True(EngineLoop.RunUntil(() => manager_.IsOperate != MenuManager.Operate.Running));
        return manager_.IsOperate;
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
    public void InboxLoadDeliversTheMessageList()
    {
        TitleFlowTests.CreateAccount("Taro");
        Assert.Equal(MenuManager.Operate.None, Load(MenuManager.Scene.Inbox));
        var message = ((MenuInbox.DeliverParam)manager_.DeliverObject).Messages.Single();
        Assert.Equal("Welcome", message.title);
        Assert.True(message.has_reward);
    }

    [Fact]
    public void AFailedLoadStepReportsTheErrorThatStopsTheSwitch()
    {
        Singleton<UserIdentifier.Body>.Instance.guestId_ = "unknown";
        Assert.Equal(MenuManager.Operate.Error, Load(MenuManager.Scene.Inbox));
        Assert.Null(manager_.DeliverObject);
    }

    [Fact]
    public void FriendLoadThenTheFollowListComesInPages()
    {
        var friends = Enumerable.Range(0, 12).Select(i => TitleFlowTests.CreateAccount("Friend" + i).uniqueId_).ToList();
        var me = server_.FindAccount(TitleFlowTests.CreateAccount("Taro").guestId_);
        me.Follows.AddRange(friends.Select(ulong.Parse));
        Assert.Equal(MenuManager.Operate.None, Load(MenuManager.Scene.Friend));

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
