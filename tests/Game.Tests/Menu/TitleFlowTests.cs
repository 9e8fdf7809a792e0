using System;
using System.Linq;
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
    readonly AssetHostFixture host_;

    public TitleFlowTests(AssetHostFixture host)
    {
        host_ = host;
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
        MenuFrameTests.LeaveScenes();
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

    /// <summary>
    /// The Title scene loaded, with the parts MenuTitle finds by path and the scene's dialog manager (the scene is not
    /// written); returns the title's contents root.
    /// </summary>
    static Transform TitleScene()
    {
        SceneManager.LoadScene("Title");
        EngineLoop.Step();
        var canvas = new GameObject("Canvas").transform;
        var contents = Child(canvas, "MenuRoot/ContentsRoot");
        Child(contents, "Title/FriendCode/Number").gameObject.AddComponent<TextMeshProUGUI>();
        Child(contents, "Title/Version/Number").gameObject.AddComponent<TextMeshProUGUI>();
        Child(contents, "Title/BtnDataRepair").gameObject.AddComponent<Button>();
        Child(contents, "Title/BgGroup/Plate");
        Child(canvas, "TopDialogManager").gameObject.AddComponent<TopDialogManager>();
        contents.gameObject.AddComponent<MenuTitle>();
        // The title takes taps once the identity has loaded and its music plays.
        Assert.True(EngineLoop.RunUntil(() => SingletonBehaviour<AudioManager>.IsValid && AudioManager.Instance.PlayingBgmName == "BTitle"));
        return contents;
    }

    /// <summary>The title scene, tapped.</summary>
    internal static Transform TapTitle()
    {
        var title = TitleScene();
        title.Find("Title/BgGroup/Plate").GetComponent<EventTrigger>().OnPointerClick(new PointerEventData(null));
        return title;
    }

    /// <summary>Taps the button at the path once it shows.</summary>
    internal static void Click(Transform root, string path)
    {
        Transform button = null;
        Assert.True(EngineLoop.RunUntil(() => (button = root.Find(path)) != null && button.gameObject.activeInHierarchy, 30f), path);
        button.GetComponent<Button>().onClick.Invoke();
    }

    /// <summary>
    /// Answers the dialog that the dialog manager shows next: yes (apply) or no, once its opening has played, and waits
    /// for its closing; returns the texts it showed.
    /// </summary>
    internal static string[] Answer(bool yes)
    {
        TopDialog dialog = null;
        Assert.True(EngineLoop.RunUntil(() => (dialog = TopDialogManager.Instance.GetComponentsInChildren<TopDialog>().FirstOrDefault(d => d.IsUse)) != null, 30f));
        EngineLoop.RunFrames(90);
        var texts = dialog.GetComponentsInChildren<TextMeshProUGUI>().Select(x => x.text).ToArray();
        dialog.transform.Find("FooterSpace/BtnSpace/LayoutItem/" + (yes ? "BtnApply" : "BtnCancel")).GetComponent<Button>().onClick.Invoke();
        EngineLoop.RunFrames(120);
        return texts;
    }

    /// <summary>A device the game has not run on: no identity saved.</summary>
    internal static UserIdentifier.Body NewDevice()
    {
        var identity = Singleton<UserIdentifier.Body>.Instance;
        identity.guestId_ = string.Empty;
        identity.uniqueId_ = string.Empty;
        AssetHostFixture.Run(identity.Save());
        return identity;
    }

    internal static void ReachTheMenu()
    {
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Menu", 60f));
    }

    /// <summary>
    /// A player's account for the tests that begin past the title (ANewPlayerAgreesToTheTerms... goes through it): the
    /// title's steps after the terms, the local data afresh, MenuTitleNewUser's account operator, the identity saved.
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
    public void ANewPlayerAgreesToTheTermsGetsAnAccountAndReachesTheMenu()
    {
        var identity = NewDevice();
        var title = TapTitle();
        Click(title, "InformationDetail/Dialog/FooterSpace/BtnSpace/LayoutItem1/BtnOk");
        Click(title, "PlayDateCreatingDialog/ContentSpace/BtnSignUp");
        // The account's creation saves the tutorial's telemetry stage in the local save before its password is known,
        // so its first load with the password fails: the title tells of broken save data and goes on.
        Answer(true);
        ReachTheMenu();

        var account = server_.FindAccount(identity.guestId_);
        Assert.Equal(account.UniqueId.ToString(), identity.uniqueId_);
        Assert.Equal(account.UniqueId, Singleton<Telemetry.MessageBuilder>.Instance.PlayerUniqueID);
        Assert.Equal(account.Secret, Singleton<LoadUserData>.Instance.LocalSaveDataPassword);
        Assert.Equal(1, account.LoginDays);
        Assert.Equal(account.Messages.Count, LoadUserData.User.HomeInfoCheckParam.messageIds_.Count);
        // A player with no progress yet goes on to the introduction.
        Assert.Equal(MenuProperty.PlayerDone.None, LoadUserData.User.PlayerDoneCondition);
        Assert.Equal(MenuManager.Scene.Introduction, SingletonBehaviour<MenuSceneDeliverParam>.Instance.SceneId);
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
        var oldGuestId = old.guestId_;
        var uniqueId = old.uniqueId_;

        // A new device takes it over through the title's dialogs: the address and password, then the transfer.
        var identity = NewDevice();
        var title = TapTitle();
        Click(title, "InformationDetail/Dialog/FooterSpace/BtnSpace/LayoutItem1/BtnOk");
        Click(title, "PlayDateCreatingDialog/ContentSpace/BtnInheritance");
        var login = title.Find("BralavexLogin");
        login.Find("ContentSpace/InputFieldMail").GetComponent<TMP_InputField>().text = "taro@example.com";
        login.Find("ContentSpace/InputFieldPassword").GetComponent<TMP_InputField>().text = "secret";
        Click(login, "Dialog/FooterSpace/BtnSpace/LayoutItem/BtnApply");
        Answer(true);
        ReachTheMenu();

        Assert.Equal(uniqueId, identity.uniqueId_);
        Assert.Null(server_.FindAccount(oldGuestId));
        Assert.Equal("Taro", server_.FindAccount(identity.guestId_).Nickname);
        Assert.True(Singleton<LocalSaveData.Body>.Instance.isLinkedBralavex_);
    }

    [Fact]
    public void DataRepairClearsTheCacheAndTheNextContinueDownloadsItBeforeTheMenu()
    {
        var identity = CreateAccount("Jiro");
        var account = server_.FindAccount(identity.guestId_);
        var cached = System.IO.Path.Combine(AssetBundleUtility.GetCachePath(AssetBundleConfig.Get().encrypt_), "master-data");
        Assert.True(System.IO.File.Exists(cached));
        var title = TitleScene();
        Click(title, "Title/BtnDataRepair");
        Answer(true);
        Assert.True(EngineLoop.RunUntil(() => !System.IO.File.Exists(cached)));
        Answer(true);

        // The continue finds nothing cached: the download screen asks, downloads, and the title goes on.
        title.Find("Title/BgGroup/Plate").GetComponent<EventTrigger>().OnPointerClick(new PointerEventData(null));
        Assert.True(EngineLoop.RunUntil(() => title.Find("Download") != null, 30f));
        Assert.Equal(0f, title.Find("Download/Slider").GetComponent<Slider>().value);
        Answer(true);
        ReachTheMenu();
        Assert.True(System.IO.File.Exists(cached));
        Assert.Equal(1, account.LoginDays);
    }

    [Fact]
    public void AContinueOffersThePausedQuestForResume()
    {
        var identity = CreateAccount("Jiro");
        var account = server_.FindAccount(identity.guestId_);
        // A player past the prologue; the server holds their paused quest.
        account.Save["player_prologue_done"] = true;
        account.QuestId = 1001;
        account.QuestPaused = true;
        TapTitle();
        Answer(true);
        ReachTheMenu();

        var deliver = SingletonBehaviour<MenuSceneDeliverParam>.Instance;
        Assert.Equal(MenuManager.Scene.Sally, deliver.SceneId);
        var resume = (MenuSallyParam.QuestSelect)deliver.DeliverObject;
        Assert.Equal(1001, resume.MasterData.id_);
        Assert.True(resume.IsSuspend);
    }

    [Fact]
    public void AnAppBelowTheServersMinimumVersionIsAskedToUpdate()
    {
        CreateAccount("Jiro");
        server_.MinimumAppVersion = "99.0";
        var title = TapTitle();
        // The version check's 427: the title's update dialog, its texts built in (no download has run).
        var texts = Answer(false);
        Assert.Contains("アップデート", texts);
        Assert.Contains("新しいバージョンがあります。ストアからアップデートしてください", texts);
        // Declined, the title scene loads afresh.
        Assert.True(EngineLoop.RunUntil(() => title == null, 30f));
    }

    [Fact]
    public void AFreshInstallsTitlePlaysItsMusicBeforeAnyDownload()
    {
        // The start's preload leaves the game with the built-in bundles only, as on a fresh install.
        SceneManager.LoadScene("Startup");
        EngineLoop.Step();
        new GameObject("Startup").AddComponent<Startup>();
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Title", 30f));
        try
        {
            TitleScene();
            var sources = AudioManager.Instance.GetComponents<AudioSource>();
            Assert.True(sources[0].isPlaying);
            Assert.Equal("BTitle", sources[0].clip.name);
            Assert.Equal("BTitle_Loop", sources[1].clip.name);
            // The loop part takes over where the intro ends, at the loop point's end.
            var start = AudioSettings.dspTime;
            Assert.True(EngineLoop.RunUntil(() => !sources[0].isPlaying, 60f));
            Assert.InRange(AudioSettings.dspTime - start, sources[0].clip.length - 0.5, sources[0].clip.length + 0.1);
            Assert.True(sources[1].isPlaying);
        }
        finally
        {
            host_.Download();
        }
    }
}
