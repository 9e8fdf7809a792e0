using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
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

    /// <summary>The exceptions the engine logged while the menu ran (the game turns Unity's log off; the menu turns it on).</summary>
    protected readonly List<string> exceptions_ = new List<string>();

    public void Dispose()
    {
        Application.logMessageReceived -= Log;
        if (TopDialogManager.IsValid)
        {
            UnityEngine.Object.Destroy(TopDialogManager.Instance.gameObject);
        }
        MenuFrameTests.LeaveScenes();
        DebugLogger.LogEnable(true);
        server_.Dispose();
    }

    protected void Log(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception) { exceptions_.Add(condition); }
    }

    /// <summary>
    /// The Menu scene's root objects (MenuFrameTests.StartMenuScene, the top dialogs' manager and the main camera), its
    /// start screen handed over as the title hands it; runs until the screen is in.
    /// </summary>
    protected MenuManager StartMenu(MenuManager.Scene scene, object deliver = null)
    {
        Application.logMessageReceived += Log;
        MenuSceneDeliverParam.Create(scene, deliver);
        var menu = MenuFrameTests.StartMenuScene();
        new GameObject("TopDialogManager").AddComponent<TopDialogManager>();
        new GameObject("Main Camera").AddComponent<Camera>();
        Frames(60);
        return menu;
    }

    /// <summary>Frames run with Unity's log on, so an exception in them is seen.</summary>
    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            DebugLogger.LogEnable(true);
            EngineLoop.Step();
        }
    }

    /// <summary>
    /// A screen opened by MenuManager.LoadStart, as its buttons open it (the footer's hand their mode over first); runs
    /// until it is in.
    /// </summary>
    protected static void Open(MenuManager.Scene scene, object deliver = null)
    {
        MenuManager.Instance.DeliverObject = deliver ?? MenuManager.Instance.DeliverObject;
        Assert.True(MenuManager.LoadStart(scene));
        InScene(scene);
    }

    /// <summary>A screen opened by a tap on the button at the path (as Tap finds it); runs until it is in.</summary>
    protected static void Open(string button, MenuManager.Scene scene)
    {
        Tap(button);
        InScene(scene);
    }

    static void InScene(MenuManager.Scene scene)
    {
        Until(() => MenuManager.Instance.CurrentScene == scene);
        Frames(60);
    }

    /// <summary>Frames run until done, with Unity's log on.</summary>
    protected static void Until(Func<bool> done)
    {
        // Server answers arrive on the HTTP client's threads: a loaded machine takes longer, so the wait is in real time.
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalSeconds < 30)
        {
            Frames(1);
            System.Threading.Thread.Sleep(1);
        }
        Assert.True(done());
    }

    /// <summary>A tap on the active button at the path under the menu's root (screens, header, footer and their dialogs) or the shared objects' top canvas.</summary>
    protected static void Tap(string path)
    {
        Find(path).onClick.Invoke();
        Frames(2);
    }

    /// <summary>A long press on the active button at the path, as Tap finds it.</summary>
    protected static void LongTap(string path)
    {
        ((ExButton)Find(path)).OnLongPress.Invoke();
        Frames(2);
    }

    /// <summary>An active toggle at the path under the menu's root, turned on as a tap turns it on.</summary>
    protected static void TurnOn(string path)
    {
        MenuRoot.Instance.GetComponentsInChildren<Toggle>().First(x => x.gameObject.activeInHierarchy && Path(x.transform).EndsWith(path)).isOn = true;
        Frames(2);
    }

    static Button Find(string path)
    {
        var button = MenuRoot.Instance.GetComponentsInChildren<Button>().Concat(DontDestroyObjects.Instance.GetComponentsInChildren<Button>())
            .FirstOrDefault(x => x.gameObject.activeInHierarchy && Path(x.transform).EndsWith(path));
        Assert.True(button != null, path + ": " + string.Join(", ", MenuRoot.Instance.GetComponentsInChildren<Button>().Where(x => Path(x.transform).Contains(path.Split('/')[0])).Select(x => Path(x.transform) + x.gameObject.activeInHierarchy)));
        return button;
    }

    /// <summary>The answer to the top dialog that is open: its yes (apply) or its other button; returns the texts it showed.</summary>
    protected static string[] Answer(bool yes)
    {
        Until(() => TopDialogManager.Instance.GetComponentsInChildren<TopDialog>().Any(x => x.IsUse));
        // Its message is set and its In animation played before it takes a tap.
        Frames(100);
        var dialog = TopDialogManager.Instance.GetComponentsInChildren<TopDialog>().First(x => x.IsUse);
        // A dialog of one button is answered with it.
        var buttons = dialog.GetComponentsInChildren<Button>().Where(x => x.gameObject.activeInHierarchy).ToList();
        var texts = dialog.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Select(x => x.text).ToArray();
        (buttons.FirstOrDefault(x => x.name == (yes ? "BtnApply" : "BtnCancel")) ?? buttons.First()).onClick.Invoke();
        Until(() => !dialog.IsUse);
        Frames(2);
        return texts;
    }

    /// <summary>The path of a character's icon in a yaorozu table that lists the holder's characters.</summary>
    protected static string Icon(MenuYaorozuSortHolder holder, int yaorozuId)
    {
        return "ListLayout/CharaIcon" + holder.Holder.DataList.FindIndex(x => x.CharacterData.Data.MasterId == yaorozuId) + "/CharaIcon/CharaIcon";
    }

    /// <summary>No exception was logged, and no menu dialog is left open (its flag outlives the scene).</summary>
    protected void NoExceptions()
    {
        Assert.True(exceptions_.Count == 0, string.Join("\n", exceptions_.Take(3)));
        Assert.False(MenuCommonDialog.IsShowing);
    }

    static string Path(Transform t)
    {
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }

    protected Account Account { get { return server_.FindAccount(guestId_); } }

    /// <summary>The server hands the player a character (the shipped master data holds 10001 and 10002), unless it is owned (a new
    /// account owns its starting party's).</summary>
    internal static void Own(Account account, int yaorozuId)
    {
        if (account.Save["yaorozu"].AsArray().Any(x => (int)x["id"] == yaorozuId)) { return; }
        account.Save["yaorozu"].AsArray().Add(new JsonObject { ["id"] = yaorozuId, ["exp"] = 0, ["level"] = 1, ["stock"] = 1, ["material_enhance_rank"] = 0, ["equipment_1"] = 0, ["equipment_2"] = 0, ["is_battle"] = false });
    }

    /// <summary>Another player, Jiro, lends a helper (10001).</summary>
    protected void LendAHelper()
    {
        var jiro = server_.FindAccount(WebTests.NewAccount(server_, "Jiro"));
        Own(jiro, 10001);
        jiro.PlayerInfo["help_yaorozu_id"] = 10001;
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
