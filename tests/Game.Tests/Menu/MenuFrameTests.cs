using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The Menu scene's frame: MenuRoot with its header and footer, and MenuManager switching screens, from the scene's
/// root objects with the shipped views.
/// </summary>
[Collection("Engine")]
public class MenuFrameTests : MenuPlayer, IDisposable
{
    public MenuFrameTests(AssetHostFixture host) : base(host)
    {
        Load();
    }

    public new void Dispose()
    {
        LeaveScenes();
        base.Dispose();
    }

    /// <summary>The scenes' objects go, and those kept across scenes with them.</summary>
    internal static void LeaveScenes()
    {
        MenuSceneDeliverParam.Destroy();
        SceneManager.LoadScene("Startup");
        EngineLoop.Step();
        if (DontDestroyObjects.IsValid)
        {
            UnityEngine.Object.Destroy(DontDestroyObjects.Instance.gameObject);
            EngineLoop.Step();
        }
    }

    /// <summary>
    /// The Menu scene loaded, with its root objects as the scene holds them (the scene is not written): MenuRoot with
    /// its contents root, and MenuManager beside the header and footer MenuRoot makes.
    /// </summary>
    internal static MenuManager StartMenuScene(bool loaded = false)
    {
        if (!loaded)
        {
            SceneManager.LoadScene("Menu");
            EngineLoop.Step();
        }
        var root = new GameObject("MenuRoot");
        root.transform.SetParent(new GameObject("Canvas").transform);
        new GameObject("ContentsRoot").transform.SetParent(root.transform);
        root.AddComponent<MenuRoot>();
        var manager = new GameObject("MenuManager");
        manager.transform.SetParent(root.transform);
        return manager.AddComponent<MenuManager>();
    }

    /// <summary>The exceptions the engine logs while the action runs.</summary>
    internal static List<string> Exceptions(Action action)
    {
        // The shared objects turn the engine's log off when they start; it is read here.
        DontDestroyObjects.LoadIfNotExits();
        EngineLoop.Step();
        Debug.logger.logEnabled = true;
        var exceptions = new List<string>();
        Application.LogCallback log = (condition, stackTrace, type) =>
        {
            if (type == LogType.Exception)
            {
                exceptions.Add(condition + stackTrace);
            }
        };
        Application.logMessageReceived += log;
        try
        {
            action();
        }
        finally
        {
            Application.logMessageReceived -= log;
            Debug.logger.logEnabled = false;
        }
        return exceptions;
    }

    [Fact]
    public void TheFrameStartsWithHeaderAndFooterAndSwitchesScreens()
    {
        MenuManager manager = null;
        Assert.Empty(Exceptions(() =>
        {
            // A new player comes from the title to the introduction.
            MenuSceneDeliverParam.Create(MenuManager.Scene.Introduction);
            manager = StartMenuScene();
            EngineLoop.RunFrames(5);
        }));
        Assert.Equal(MenuManager.Scene.Introduction, manager.CurrentScene);
        var header = manager.HeaderFooter.Header.transform;
        Assert.Equal("Taro", header.Find("Header/Sun/Player/PlayerName").GetComponent<TextMeshProUGUI>().text);
        Assert.NotNull(header.Find("Header/PosStatusBar").GetChild(0));
        Assert.Equal("0.00", manager.HeaderFooter.Footer.transform.Find("Footer/BtnFooterList/Daily/Step/Nomber").GetComponent<TextMeshProUGUI>().text);
        Assert.NotNull(MenuRoot.Instance.transform.Find("MenuManager/IntroductionRoot/BgTutorial"));
        // A screen's title bar stands under the header.
        var milestone = new MenuMilestone(manager.transform, "Milestone");
        Assert.Same(header.Find("Header/PosMileStone"), milestone.Root.parent.parent);
        Assert.NotNull(milestone.Title);

        Assert.Empty(Exceptions(() =>
        {
            Assert.True(MenuManager.LoadStart(MenuManager.Scene.GotoTitle));
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Title"));
        }));
        Assert.Equal(MenuManager.Scene.Introduction, manager.PrevScene);
        Assert.Equal(MenuManager.Scene.GotoTitle, manager.CurrentScene);
    }

    [Fact]
    public void ATutorialImageShowsOverTheMenuUntilATap()
    {
        MenuSceneDeliverParam.Create(MenuManager.Scene.Introduction);
        var manager = StartMenuScene();
        EngineLoop.Step();
        // A screen's first visit shows its tutorial, as the party screen does.
        MenuTutorialImage.GetTutorialImage(manager.gameObject).Show(MenuTutorialImage.Type.Party);
        Assert.True(Singleton<MenuLocalDataUtility>.Instance.IsViewedTutorial(MenuTutorialImage.Type.Party));
        var top = DontDestroyObjects.Instance.transform.Find("TopCanvas");
        Assert.True(EngineLoop.RunUntil(() => top.Find("TutorialImage") != null && top.Find("TutorialImage/Image").GetComponent<UnityEngine.UI.Image>().sprite != null));
        EngineLoop.RunFrames(5);
        Input.Tap();
        Assert.True(EngineLoop.RunUntil(() => top.Find("TutorialImage") == null));
    }
}
