using System;
using System.Collections;
using System.Text.Json.Nodes;
using UnityEngine;
using WebServer;
using Xunit;
using WebOperator = Salient.Web.WebOperator;

/// <summary>
/// A player as the menus find one: an account on the stand-in web servers, its guest id in UserIdentifier and its
/// save data loaded by LoadUserData.
/// </summary>
public abstract class MenuPlayer : IDisposable
{
    protected readonly StandInServer server_ = new StandInServer(StandInServer.FreePort(), "none");
    protected readonly string guestId_;

    protected MenuPlayer(AssetHostFixture host)
    {
        host.UseDataFolder();
        server_.Start();
        var param = WebParam.Get();
        param.gameServerBaseURL_ = server_.GameUrl;
        param.bralavexBaseURL_ = server_.AccountUrl;
        WebOperator.SetDefault();
        WebOperator.ClearCache();
        guestId_ = WebTests.NewAccount(server_, "Taro");
        Singleton<UserIdentifier.Body>.Instance.guestId_ = guestId_;
    }

    public void Dispose()
    {
        server_.Dispose();
    }

    protected Account Account { get { return server_.FindAccount(guestId_); } }

    /// <summary>The server hands the player a character (the shipped master data holds 10001 and 10002).</summary>
    protected void Own(int yaorozuId)
    {
        Account.Save["yaorozu"].AsArray().Add(new JsonObject { ["id"] = yaorozuId, ["exp"] = 0, ["level"] = 1, ["stock"] = 1, ["material_enhance_rank"] = 0, ["equipment_1"] = 0, ["equipment_2"] = 0, ["is_battle"] = false });
    }

    /// <summary>The game's download of the save data into LoadUserData.</summary>
    protected static void Load()
    {
        Run(Singleton<LoadUserData>.Instance.Load());
        Assert.True(Singleton<LoadUserData>.Instance.IsLoadComplete);
    }

    protected static void Run(IEnumerator routine)
    {
        AssetHostFixture.Run(routine);
    }
}
