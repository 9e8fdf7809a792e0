using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The testers' state machines as their start-up components run them, up to where their scenes' content (not written)
/// takes over.
/// </summary>
[Collection("Engine")]
public class TesterMachineTests
{
    public TesterMachineTests(AssetHostFixture host)
    {
        host.UseDataFolder();
    }

    [Fact]
    public void MapTesterEntersTheEditorStateAndLoadsItsScene()
    {
        var quit = false;
        System.Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        try
        {
            SceneManager.LoadScene("Startup");
            EngineLoop.Step();
            new GameObject("MapBodyTester").AddComponent<MapBodyTesterStartUp>();
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "MapStartUpEditor", 5f));
            // This build talks to the game server, so the tester asks to quit first.
            Assert.True(quit);
        }
        finally
        {
            Application.quitting -= onQuit;
            if (DontDestroyObjects.IsValid) UnityEngine.Object.Destroy(DontDestroyObjects.Instance.gameObject);
            EngineLoop.Step();
        }
    }

    [Fact]
    public void ActionTesterEntersTheSimulatorStateAndLoadsItsScenes()
    {
        SceneManager.LoadScene("Startup");
        EngineLoop.Step();
        new GameObject("ActionTester").AddComponent<ActionTester>();
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "ActionSimulator" && SceneManager.GetSceneByName("Scenario").IsValid(), 5f));
    }

    [Fact]
    public void BattleTesterStartUpAsksToQuitAndItsMachineOpensTheEditorScene()
    {
        var quits = 0;
        System.Action onQuit = () => quits++;
        Application.quitting += onQuit;
        var tester = new GameObject("BattleTester").AddComponent<BattleTesterStartUp>();
        try
        {
            EngineLoop.RunFrames(30);
            Assert.Equal(1, quits);
            Assert.Equal("BattleStartUpEditor", SceneManager.GetActiveScene().name);
        }
        finally
        {
            Application.quitting -= onQuit;
            Object.Destroy(tester.gameObject);
            if (DontDestroyObjects.IsValid)
            {
                Object.Destroy(DontDestroyObjects.Instance.gameObject);
            }
            EngineLoop.Step();
        }
    }
}
