using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The start as the player does it: the first scene's Startup component runs its chain (Android bridge read,
/// shader keyword, S3, the built-in bundles' preload, DynamoDB) through to the Title scene load.
/// </summary>
[Collection("Engine")]
public class StartChainTests
{
    readonly AssetHostFixture host_;

    public StartChainTests(AssetHostFixture host)
    {
        host_ = host;
    }

    [Fact]
    public void StartupRunsThroughThePreloadToTheTitleScene()
    {
        host_.UseDataFolder();
        SceneManager.LoadScene("Startup");
        EngineLoop.Step();

        new GameObject("Startup").AddComponent<Startup>();

        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Title", 30f));
        Assert.NotNull(GameObject.Find("S3").GetComponent<S3>());
        Assert.NotNull(GameObject.Find("DynamoDB").GetComponent<DynamoDB>());
        Assert.True(AssetBundleManager.IsLoadedAssetBundle("title-scene"));
        // The preload starts the bundle state afresh: download again for the collection's other tests.
        host_.Download();
    }
}
