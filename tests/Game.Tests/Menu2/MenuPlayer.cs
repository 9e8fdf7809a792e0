using System;
using System.Collections;
using System.Text.Json.Nodes;
using WebServer;
using Xunit;

/// <summary>
/// A player as the menus find one: an account created by the title's steps on the stand-in web servers, its save data
/// loaded by LoadUserData.
/// </summary>
public abstract class MenuPlayer : IDisposable
{
    protected readonly StandInServer server_ = TitleFlowTests.StartServer();
    protected readonly string guestId_;

    protected MenuPlayer(AssetHostFixture host)
    {
        host.UseDataFolder();
        guestId_ = TitleFlowTests.CreateAccount("Taro").guestId_;
    }

    public void Dispose()
    {
        server_.Dispose();
    }

    protected Account Account { get { return server_.FindAccount(guestId_); } }

    /// <summary>The server hands the player a character (the shipped master data holds 10001 and 10002).</summary>
    internal static void Own(Account account, int yaorozuId)
    {
        account.Save["yaorozu"].AsArray().Add(new JsonObject { ["id"] = yaorozuId, ["exp"] = 0, ["level"] = 1, ["stock"] = 1, ["material_enhance_rank"] = 0, ["equipment_1"] = 0, ["equipment_2"] = 0, ["is_battle"] = false });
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
