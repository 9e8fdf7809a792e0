using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The menu screens, each opened by MenuManager.LoadStart from the home of the Menu scene, with the shipped views and
/// data, against the stand-in web server.
/// </summary>
[Collection("Engine")]
public class MenuScreenTests : MenuPlayer, IDisposable
{
    MenuManager manager_;

    public MenuScreenTests(AssetHostFixture host) : base(host)
    {
    }

    public new void Dispose()
    {
        MenuFrameTests.LeaveScenes();
        base.Dispose();
    }

    /// <summary>
    /// The player, past the first chapter and the tutorial, has their data loaded and the Menu scene started on the
    /// home, with the scene's dialog manager.
    /// </summary>
    void StartHome()
    {
        Account.Save["player_first_chapter_done"] = true;
        Load();
        Singleton<MenuLocalDataUtility>.Instance.SetTutorialRestorePoint(MenuProperty.TutorialRestorePoint.Complete);
        Run(() =>
        {
            MenuSceneDeliverParam.Create(MenuManager.Scene.Home);
            manager_ = MenuFrameTests.StartMenuScene();
            new GameObject("TopDialogManager").AddComponent<TopDialogManager>();
            EngineLoop.RunFrames(10);
        });
        Assert.NotNull(manager_.transform.Find("Home"));
    }

    /// <summary>The screen MenuManager.LoadStart switches to, once it has faded in.</summary>
    Transform Open(MenuManager.Scene scene, string root)
    {
        Run(() =>
        {
            Assert.True(MenuManager.LoadStart(scene));
            Assert.True(EngineLoop.RunUntil(() => manager_.CurrentScene == scene && manager_.transform.Find(root) != null));
            EngineLoop.RunFrames(10);
        });
        return manager_.transform.Find(root);
    }

    /// <summary>Runs the action; fails with the exceptions the engine logged.</summary>
    static void Run(Action action)
    {
        var exceptions = MenuFrameTests.Exceptions(action);
        Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
    }

    static void Click(Transform parent, string path)
    {
        Click(parent.Find(path).GetComponent<Button>());
    }

    /// <summary>A tap; an ExButton takes none within 0.2 s (real time) of the last, or of its making.</summary>
    static void Click(Button button)
    {
        if (button is ExButton)
        {
            System.Threading.Thread.Sleep(250);
        }
        button.OnPointerClick(new PointerEventData(null));
    }

    /// <summary>The player types the text and closes the keyboard.</summary>
    static void Type(TMP_InputField input, string text)
    {
        input.text = text;
        input.onEndEdit.Invoke(text);
    }

    static string Text(Transform parent, string path)
    {
        return parent.Find(path).GetComponent<TextMeshProUGUI>().text;
    }

    [Fact]
    public void OptionsChangeThePlayersNameAndRefuseAnEmptyOne()
    {
        StartHome();
        var option = Open(MenuManager.Scene.Option, "OptionRoot");
        Run(() =>
        {
            Click(option, "Option/List/Scroll View/Viewport/ListLayout/PlayerDetail/OptionPlate");
            EngineLoop.RunFrames(10);
        });
        var detail = option.Find("PlayerInfoRoot/PlayerDetail/List/Scroll View/Viewport/Layout");
        Assert.Equal("Taro", Text(detail, "PlayerNameSpace/PlayerName/PlayerNameGroup/PlayerName"));
        Click(detail, "PlayerNameSpace/PlayerName/PlayerNameGroup/BtnChange");
        var dialog = option.Find("PlayerInfoRoot/PlayerNameChangeDialog");
        var input = dialog.Find("Dialog/ContentSpace/InputFieldMail").GetComponent<TMP_InputField>();
        var apply = dialog.Find("Dialog/FooterSpace/BtnSpace/LayoutItem/BtnApply").GetComponent<Button>();

        // The game's check leaves Apply off for an empty name.
        Type(input, string.Empty);
        Assert.False(apply.interactable);
        Type(input, "Hanako");
        Assert.True(apply.interactable);
        Run(() =>
        {
            Click(apply);
            Assert.True(EngineLoop.RunUntil(() => Account.Nickname == "Hanako"));
            EngineLoop.RunFrames(5);
        });
        Assert.Equal("Hanako", Text(detail, "PlayerNameSpace/PlayerName/PlayerNameGroup/PlayerName"));
        Assert.Equal("Hanako", LoadUserData.Player.Name);
    }
}
