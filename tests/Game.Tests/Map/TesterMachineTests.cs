using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The testers' state machines as their start-up components run them, up to where their scenes' content (not written)
/// takes over: the root object of each scene the machine loads is added as the scene holds it, when the stand-in
/// reports the load. A test fails when the machine throws (an exception through its states, in machineNamespace_).
/// </summary>
[Collection("Engine")]
public class TesterMachineTests : System.IDisposable
{
    readonly List<string> machineExceptions_ = new List<string>();
    readonly Dictionary<string, System.Action> sceneContent_ = new Dictionary<string, System.Action>();
    string machineNamespace_;
    readonly bool logEnabled_ = Debug.logger.logEnabled;

    /// <summary>The objects kept across scenes are up first: they turn the engine's log off when they start, and it is read here.</summary>
    public TesterMachineTests(AssetHostFixture host)
    {
        host.UseDataFolder();
        DontDestroyObjects.LoadIfNotExits();
        EngineLoop.Step();
        Debug.logger.logEnabled = true;
        Application.logMessageReceived += OnLog;
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        Debug.logger.logEnabled = logEnabled_;
        if (DontDestroyObjects.IsValid)
        {
            Object.Destroy(DontDestroyObjects.Instance.gameObject);
        }
        EngineLoop.Step();
    }

    void OnLog(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception && stackTrace.Contains(" " + machineNamespace_ + "."))
        {
            machineExceptions_.Add(stackTrace);
        }
        if (condition.StartsWith("Scene loaded: ") && sceneContent_.TryGetValue(condition.Substring("Scene loaded: ".Length), out var content))
        {
            content();
        }
    }

    [Fact]
    public void MapTesterEntersTheEditorStateAndLoadsItsScene()
    {
        machineNamespace_ = "MapBodyTester";
        sceneContent_["MapStartUpEditor"] = () => new GameObject("MapStartUpEditor").AddComponent<MapStartUpEditor>();
        var quit = false;
        System.Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        try
        {
            SceneManager.LoadScene("Startup");
            EngineLoop.Step();
            new GameObject("MapBodyTester").AddComponent<MapBodyTesterStartUp>();
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "MapStartUpEditor", 5f));
            EngineLoop.RunFrames(30);
            // This build talks to the game server, so the tester asks to quit first.
            Assert.True(quit);
            Assert.True(SingletonBehaviour<MapStartUpEditor>.IsValid);
            Assert.Empty(machineExceptions_);
        }
        finally
        {
            Application.quitting -= onQuit;
        }
    }

    [Fact]
    public void ActionTesterEntersTheSimulatorStateAndLoadsItsScenes()
    {
        machineNamespace_ = "ActionTesterMachine";
        // The simulator scene's simulator, with its camera and event system.
        sceneContent_["ActionSimulator"] = () =>
        {
            var simulator = new GameObject("ActionSimulator");
            simulator.AddComponent<Canvas>();
            var fields = new Dictionary<string, object> { ["camera_"] = new GameObject("Camera").AddComponent<Camera>(), ["eventSystem_"] = simulator.AddComponent<UnityEngine.EventSystems.EventSystem>() };
            var component = simulator.AddComponent<ActionSimulator>();
            foreach (var field in fields)
            {
                typeof(ActionSimulator).GetField(field.Key, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(component, field.Value);
            }
        };
        SceneManager.LoadScene("Startup");
        EngineLoop.Step();
        new GameObject("ActionTester").AddComponent<ActionTester>();
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "ActionSimulator" && SceneManager.GetSceneByName("Scenario").IsValid(), 5f));
        EngineLoop.RunFrames(30);
        Assert.True(SingletonBehaviour<ActionSimulator>.IsValid);
        Assert.Empty(machineExceptions_);
    }

    [Fact]
    public void BattleTesterStartUpAsksToQuitAndItsMachineOpensTheEditorScene()
    {
        machineNamespace_ = "BattleTester";
        sceneContent_["BattleStartUpEditor"] = () => new GameObject("BattleStartUpEditor").AddComponent<BattleStartUpEditor>();
        var quits = 0;
        System.Action onQuit = () => quits++;
        Application.quitting += onQuit;
        var tester = new GameObject("BattleTester").AddComponent<BattleTesterStartUp>();
        try
        {
            EngineLoop.RunFrames(30);
            Assert.Equal(1, quits);
            Assert.Equal("BattleStartUpEditor", SceneManager.GetActiveScene().name);
            Assert.True(SingletonBehaviour<BattleStartUpEditor>.IsValid);
            Assert.Empty(machineExceptions_);
        }
        finally
        {
            Application.quitting -= onQuit;
            Object.Destroy(tester.gameObject);
        }
    }
}
