using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WebServer;
using Xunit;
using WebOperator = Salient.Web.WebOperator;

/// <summary>
/// The title's flows against the stand-in web servers, with the assets the fixture's host serves.
/// </summary>
[Collection("Engine")]
public class TitleFlowTests : IDisposable
{
    readonly StandInServer server_ = StartServer();

    public TitleFlowTests(AssetHostFixture host)
    {
        host.UseDataFolder();
    }

    /// <summary>A stand-in account and game server that the game's settings point at.</summary>
    internal static StandInServer StartServer()
    {
        var server = new StandInServer(StandInServer.FreePort(), "none");
        server.MasterDataFolder = System.IO.Path.Combine(AssetHostFixture.RepositoryRoot(), "002_Web", "Data", "master-data");
        server.Start();
        var param = WebParam.Get();
        param.gameServerBaseURL_ = server.GameUrl;
        param.bralavexBaseURL_ = server.AccountUrl;
        WebOperator.SetDefault();
        return server;
    }

    public void Dispose()
    {
        server_.Dispose();
        MenuSceneDeliverParam.Destroy();
        EngineLoop.Step();
    }

    static Transform Child(Transform parent, string path)
    {
        foreach (var name in path.Split('/'))
        {
            var child = parent.Find(name);
            if (child == null)
            {
                child = new GameObject(name).transform;
                child.SetParent(parent);
            }
            parent = child;
        }
        return parent;
    }

    /// <summary>The parts of the Title scene that MenuTitle finds by path (the scene is not written); returns the plate.</summary>
    static EventTrigger TitleScene()
    {
        var contents = Child(new GameObject("Canvas").transform, "MenuRoot/ContentsRoot");
        Child(contents, "Title/FriendCode/Number").gameObject.AddComponent<TextMeshProUGUI>();
        Child(contents, "Title/Version/Number").gameObject.AddComponent<TextMeshProUGUI>();
        Child(contents, "Title/BtnDataRepair").gameObject.AddComponent<Button>();
        var plate = Child(contents, "Title/BgGroup/Plate");
        // The title waits for the audio manager that the shared objects' prefab brings.
        new GameObject("AudioManager").AddComponent<AudioManager>();
        contents.gameObject.AddComponent<MenuTitle>();
        EngineLoop.Step();
        return plate.GetComponent<EventTrigger>();
    }

    /// <summary>
    /// A new player on this device, past the terms dialog (a screen): the local data starts afresh, then the account
    /// creation of MenuTitleNewUser (a screen): the operator, then the identity saved.
    /// </summary>
    internal static UserIdentifier.Body CreateAccount(string nickname)
    {
        LoadUserData.InitLocalData();
        var account = new MenuWebOperator<CreateAccountWebOperator.Result>(CreateAccountWebOperator.Request(nickname));
        AssetHostFixture.Run(account);
        var identity = Singleton<UserIdentifier.Body>.Instance;
        identity.guestId_ = account.Success.guestId_;
        identity.uniqueId_ = account.Success.uniqueId_;
        AssetHostFixture.Run(identity.Save());
        return identity;
    }

    [Fact]
    public void NewPlayerAccountIsCreatedAndItsDataLoaded()
    {
        // The title's new-player steps, as MenuTitle calls them; the Menu scene load that follows is the continue
        // flow's.
        var identity = CreateAccount("Taro");
        var account = server_.FindAccount(identity.guestId_);
        Assert.Equal("Taro", account.Nickname);
        Assert.Equal(account.UniqueId, Singleton<Telemetry.MessageBuilder>.Instance.PlayerUniqueID);

        var download = new MenuWebOperator<Web.ResponseSaveDataDownload>(new Web.RequestSaveDataDownload(), "-1", Application.version);
        AssetHostFixture.Run(download);
        Singleton<LoadUserData>.Instance.SetUp(download.Success);
        var local = new SaveLoadResult();
        AssetHostFixture.Run(Singleton<LocalSaveData.Body>.Instance.Load(local, download.Success.secret));
        Assert.True(local.IsSucceed);
        var login = new MenuLoginOperate();
        AssetHostFixture.Run(login.Execute());
        Assert.False(login.IsError);
        Assert.Equal(1, LoadUserData.User.LoginBonus.CurrentDayNum);
        AssetHostFixture.Run(MenuHomeInfoCheck.ProcCoroutine(LoadUserData.User.HomeInfoCheckParam));
        Assert.Equal(account.Messages.Count, LoadUserData.User.HomeInfoCheckParam.messageIds_.Count);
        // A player with no progress yet: the title sends them to the introduction.
        Assert.Equal(MenuProperty.PlayerDone.None, LoadUserData.User.PlayerDoneCondition);
    }

    [Fact]
    public void TakeOverBringsARegisteredAccountToANewDevice()
    {
        // Registered and linked in the options (MenuInheritanceRegister, MenuInheritanceLink) on the old device.
        var old = CreateAccount("Taro");
        var linked = false;
        AssetHostFixture.Run(Bralavex.Signup(old.guestId_, "taro@example.com", "secret"));
        AssetHostFixture.Run(Bralavex.Login(old.guestId_, "taro@example.com", "secret", ok => linked = ok));
        Assert.True(linked);
        var uniqueId = old.uniqueId_;

        // A new device takes it over through the title's dialog (MenuTitleConnectBralavex): check, then transfer.
        LoadUserData.InitLocalData();
        var found = false;
        AssetHostFixture.Run(Bralavex.Login("taro@example.com", "secret", ok => found = ok));
        Assert.True(found);
        var transfer = new Bralavex.ResultAccountTransfer();
        AssetHostFixture.Run(Bralavex.AccountTransfer(transfer, "taro@example.com", "secret"));
        Assert.False(transfer.Error);
        Singleton<UserIdentifier.Body>.Instance.guestId_ = transfer.GuestID;

        var download = new MenuWebOperator<Web.ResponseSaveDataDownload>(new Web.RequestSaveDataDownload(), "-1", Application.version);
        AssetHostFixture.Run(download);
        Assert.Equal("Taro", download.Success.player_info.nickname);
        Assert.Equal(uniqueId, download.Success.player_info.unique_id.ToString());
    }

    [Fact]
    public void ContinueRunsFromTheTapToTheMenuSceneLoad()
    {
        var identity = CreateAccount("Jiro");
        var account = server_.FindAccount(identity.guestId_);
        // The player has already logged in today.
        AssetHostFixture.Run(new MenuLoginOperate().Execute());
        SceneManager.LoadScene("Title");
        EngineLoop.Step();

        var plate = TitleScene();
        // The title takes taps once the identity has loaded and its music plays.
        Assert.True(EngineLoop.RunUntil(() => AudioManager.Instance.PlayingBgmName == "BTitle"));
        plate.OnPointerClick(new PointerEventData(null));

        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Menu", 30f));
        Assert.Equal(account.Secret, Singleton<LoadUserData>.Instance.LocalSaveDataPassword);
        Assert.Equal(1, account.LoginDays);
        Assert.Equal(account.Messages.Count, LoadUserData.User.HomeInfoCheckParam.messageIds_.Count);
        Assert.Equal(MenuManager.Scene.Introduction, SingletonBehaviour<MenuSceneDeliverParam>.Instance.SceneId);
    }
}
