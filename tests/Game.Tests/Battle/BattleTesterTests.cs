using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The battle tester started from its start-up component on the engine stand-in.
/// </summary>
[Collection("Engine")]
public class BattleTesterTests
{
    public BattleTesterTests(AssetHostFixture host)
    {
        host.UseDataFolder();
    }

    [Fact]
    public void StartUpAsksToQuitAndItsMachineOpensTheEditorScene()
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
