using System;
using System.Collections;
using System.IO;
using UniRx;
using UnityEngine;
using Xunit;

/// <summary>
/// Builds the shipped data into bundles, serves them from the stand-in asset host, and runs the game's start
/// (AssetBundleManager.PreLoad) and download (download list, SetupDownloadData), once in the test run: the game keeps
/// its bundles in static state.
/// </summary>
public class AssetHostFixture
{
    /// <summary>
    /// A fresh folder for each process, so no run reuses bundles or cached files from an earlier
    /// one; host/ holds the built bundles and data/ the game's data folder.
    /// </summary>
    static readonly string root_ = Path.Combine(Path.GetTempPath(), "assets-" + Guid.NewGuid().ToString("N"));
    static WebServer.StandInServer server_;

    public AssetHostFixture()
    {
        // Done before the static check, so every construction restores this run's folder even
        // after the download has happened.
        UseDataFolder();
        if (server_ == null)
        {
            var host = Path.Combine(root_, "host");
            BundleTool.Build(Path.Combine(RepositoryRoot(), "002_Web", "Data"), host);
            server_ = new WebServer.StandInServer(WebServer.StandInServer.FreePort(), host);
            server_.Start();

            // The preload must finish before Download runs the download list through the game's
            // own download path.
            Run(AssetBundleManager.PreLoad());
            Download();
        }
    }

    /// <summary>The game's data folder for these tests (other tests may point it elsewhere).</summary>
    public void UseDataFolder()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(root_, "data"));
    }

    public void Download()
    {
        Download(server_.VulcanUrl);
    }

    public string VulcanUrl { get { return server_.VulcanUrl; } }

    /// <summary>The game's download from the asset host at vulcanUrl (also run in a client's own load context).</summary>
    public static void Download(string vulcanUrl)
    {
        // The game reads the asset host's address from the shared WebParam, so setting it here
        // redirects every later download too.
        WebParam.Get().vulcanBaseURL_ = vulcanUrl;
        Salient.Web.WebOperator.SetDefault();
        Run(AssetBundleManager.SetupDownloadData(AssetBundleManager.DownloadFromServer(AssetBundleManager.DownloadManufestByVulcan(1))));
    }

    public static void Run(IEnumerator routine)
    {
        var done = false;
        // StartCoroutine needs a live MonoBehaviour; DontDestroyOnLoad keeps the host alive when a
        // routine switches scenes, as the title-scene load does.
        var host = new GameObject("AssetTestHost").AddComponent<CoroutineHost>();
        UnityEngine.Object.DontDestroyOnLoad(host.gameObject);
        host.StartCoroutine(Wrap(routine, () => done = true));
        // The test fails if the routine has not finished within RunUntil's 30f limit.
        Assert.True(EngineLoop.RunUntil(() => done, 30f));
        UnityEngine.Object.Destroy(host.gameObject);
    }

    internal static IEnumerator Wrap(IEnumerator routine, Action done)
    {
        // Yielding the enumerator runs it as a nested coroutine, so done is called only after the
        // routine and everything it yields have finished.
        yield return routine;
        done();
    }

    internal static string RepositoryRoot()
    {
        var folder = AppContext.BaseDirectory;
        // Walks up from the test binaries' folder to the first folder holding Game.sln.
        while (!File.Exists(Path.Combine(folder, "Game.sln")))
        {
            folder = Path.GetDirectoryName(folder);
        }
        return folder;
    }

    /// <summary>
    /// Empty: it only gives Run a component to start coroutines on.
    /// </summary>
    public class CoroutineHost : MonoBehaviour
    {
    }
}

[Collection("Engine")]
public class AssetBundleTests
{
    readonly AssetHostFixture host_;

    public AssetBundleTests(AssetHostFixture host)
    {
        host_ = host;
        host_.UseDataFolder();
    }

    static string Cached(string name)
    {
        return Path.Combine(Application.persistentDataPath, "AssetBundle", name);
    }

    [Fact]
    public void DownloadedBundlesAreCachedEncrypted()
    {
        Assert.True(File.Exists(Cached("master-data")));
        // The cached master-data must not begin with '{', as plain JSON text would.
        Assert.NotEqual((byte)'{', File.ReadAllBytes(Cached("master-data"))[0]);
        Assert.NotNull(AssetBundleManager.Property.GetFileInfo("master-data"));
    }

    [Fact]
    public void MasterTablesLoadById()
    {
        Assert.Equal("データダウンロード", MixedTextMasterData.GetValue("MenuDialogDataDownloadTitle"));
        Assert.Equal("エラーが発生しました。タイトルに戻ります", MixedTextMasterData.GetValue("TopDialogErrorCommonMsg"));
        var ability = AbilityMasterData.Load("ABI0001");
        Assert.NotNull(ability);
        Assert.False(string.IsNullOrEmpty(ability.name_));
        var abnormal = AbnormalStateMasterData.Load("ABN0001");
        Assert.Equal("きぜつ", abnormal.name_);
        Assert.Equal(CommandProperty.AbnormalType.KnockOut, abnormal.Type);
        var yaorozu = YaorozuMasterData.Load(10001);
        Assert.Equal(10001, yaorozu.ID);
        Assert.Equal("焔丸", yaorozu.character_.name_);
        Assert.Equal(1200, yaorozu.status_.BaseHp);
        Assert.Equal(new[] { "SKL0001", "SKL0002" }, yaorozu.skillIdList1_);
    }

    [Fact]
    public void SecondDownloadIsServedFromTheCache()
    {
        // An unchanged write time shows the second download rewrote nothing.
        var written = File.GetLastWriteTimeUtc(Cached("master-data"));
        host_.Download();
        Assert.Equal(written, File.GetLastWriteTimeUtc(Cached("master-data")));
        Assert.NotNull(AbilityMasterData.Load("ABI0001"));
    }

    [Fact]
    public void TitleSceneLoadsThroughItsBundles()
    {
        AssetHostFixture.Run(ResourceLoader.LoadMainScene(ResourceLoaders.MainScene.Title).StartAsCoroutine());
        Assert.Equal("Title", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.True(AssetBundleManager.IsLoadedAssetBundle("title-scene"));
    }

    /// <summary>A newer master-data that the host lacks: the download fails after its retries and the
    /// cached one stays due for download (its hash is not taken before the file is saved).</summary>
    [Fact]
    public void AFileTheHostLacksFailsTheDownloadAndStaysDue()
    {
        var folder = Path.Combine(Path.GetTempPath(), "assets-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        // The list names master-data with hash ff at a URL for which the temp folder holds no
        // file, so each fetch fails.
        File.WriteAllText(Path.Combine(folder, "downloadlist.json"), "{\"File\":[{\"URL\":\"lost\",\"FileName\":\"master-data\",\"FileSize\":1,\"Memo\":\"{}\",\"FileHash\":\"ff\",\"Id\":1}]}");
        using (var server = new WebServer.StandInServer(WebServer.StandInServer.FreePort(), folder))
        {
            server.Start();
            Exception error = null;
            WebParam.Get().vulcanBaseURL_ = server.VulcanUrl;
            Salient.Web.WebOperator.SetDefault();
            // Only the error callback matters here: the download must end in an error within the
            // 20f limit.
            AssetBundleManager.DownloadFromServer(AssetBundleManager.DownloadManufestByVulcan(1)).Subscribe(_ => { }, e => error = e);
            Assert.True(EngineLoop.RunUntil(() => error != null, 20f));
        }
        // The stored hash is still not the listed ff, so master-data stays due for download.
        Assert.NotEqual("ff", System.Text.Encoding.UTF8.GetString(AssetBundleManager.Property.GetFileInfo("master-data").hash256_));
        // Points the game back at the fixture's host and downloads again, so later tests find the
        // real master-data.
        host_.Download();
    }

    /// <summary>The built-in map with the downloaded one merged in finds a downloaded file and folder in its bundle.</summary>
    [Fact]
    public void AMergedMapFindsTheOtherMapsFilesInTheirBundles()
    {
        // Instantiate works on a copy of the loaded map, so Apply and Merge do not change the
        // asset held by the bundle.
        var map = UnityEngine.Object.Instantiate(AssetBundleManager.LoadAsset<AssetBundleMap>("premap", "Assets/AssetBundleSources/PreAssetsMap.asset"));
        map.Apply();
        map.Merge(ResourceLoader.AssetBundleMap);
        Assert.Equal("master-data", map.Name2AssetBundleName(AssetBundleMap.Resources2AssetBundleSourceDir("EnhanceTable/EnhanceTable")));
        Assert.Equal("EnhanceTable", Assert.Single(map.Directory2AssetBundleName(AssetBundleMap.Resources2AssetBundleSourceDir("EnhanceTable"))).name_);
    }

    [Fact]
    public void UnknownIdsLoadNothing()
    {
        Assert.Null(AbilityMasterData.Load("ABI9999"));
        Assert.Null(ResourceLoader.Load<AbilityMasterDataBundle>("NoSuchTable", ResourceLoader.DataFolder.Ability));
    }
}
