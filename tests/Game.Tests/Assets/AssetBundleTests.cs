using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using UniRx;
using UnityEngine;
using Xunit;

/// <summary>
/// Builds the shipped data into bundles, serves them from a local asset host, and runs the game's start
/// (AssetBundleManager.PreLoad) and download (SetupDownloadData) once for all the tests.
/// </summary>
public class AssetHostFixture : IDisposable
{
    public readonly string Root = Path.Combine(Path.GetTempPath(), "assets-" + Guid.NewGuid().ToString("N"));
    public int Requests;
    readonly HttpListener listener_ = new HttpListener();
    readonly string prefix_;

    public AssetHostFixture()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Root, "data"));
        var host = Path.Combine(Root, "host");
        BundleTool.Build(Path.Combine(RepositoryRoot(), "002_Web", "Data"), host);

        var port = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        port.Start();
        prefix_ = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
        port.Stop();
        listener_.Prefixes.Add(prefix_);
        listener_.Start();
        new Thread(() => Serve(host)) { IsBackground = true }.Start();

        Run(AssetBundleManager.PreLoad());
        Download();
    }

    void Serve(string folder)
    {
        while (listener_.IsListening)
        {
            HttpListenerContext context;
            try { context = listener_.GetContext(); } catch (HttpListenerException) { return; }
            var file = Path.Combine(folder, context.Request.Url.AbsolutePath.TrimStart('/'));
            if (File.Exists(file))
            {
                Interlocked.Increment(ref Requests);
                var bytes = File.ReadAllBytes(file);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            else
            {
                context.Response.StatusCode = 404;
            }
            context.Response.Close();
        }
    }

    /// <summary>The download list as the asset server gives it, its URLs on this host.</summary>
    public void Download()
    {
        var list = JsonUtility.FromJson<DraraRenDownloadList>(File.ReadAllText(Path.Combine(Root, "host", "downloadlist.json")));
        var property = new AssetBundleProperty();
        foreach (var file in list.File)
        {
            var served = file;
            served.URL = prefix_ + file.URL;
            property.AddFile(new AssetBundleProperty.FileInfo(served));
        }
        Run(AssetBundleManager.SetupDownloadData(AssetBundleManager.DownloadFromServer(Observable.Return(property))));
    }

    public static void Run(IEnumerator routine)
    {
        var done = false;
        var host = new GameObject("AssetTestHost").AddComponent<CoroutineHost>();
        UnityEngine.Object.DontDestroyOnLoad(host.gameObject);
        host.StartCoroutine(Wrap(routine, () => done = true));
        Assert.True(EngineLoop.RunUntil(() => done, 30f));
        UnityEngine.Object.Destroy(host.gameObject);
    }

    static IEnumerator Wrap(IEnumerator routine, Action done)
    {
        yield return routine;
        done();
    }

    static string RepositoryRoot()
    {
        var folder = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(folder, "Game.sln")))
        {
            folder = Path.GetDirectoryName(folder);
        }
        return folder;
    }

    public void Dispose()
    {
        listener_.Close();
    }

    public class CoroutineHost : MonoBehaviour
    {
    }
}

[Collection("Engine")]
public class AssetBundleTests : IClassFixture<AssetHostFixture>
{
    readonly AssetHostFixture host_;

    public AssetBundleTests(AssetHostFixture host)
    {
        host_ = host;
    }

    [Fact]
    public void DownloadedBundlesAreCachedEncrypted()
    {
        var cached = Path.Combine(Application.persistentDataPath, "AssetBundle", "master-data");
        Assert.True(File.Exists(cached));
        Assert.NotEqual((byte)'{', File.ReadAllBytes(cached)[0]);
        Assert.True(AssetBundleManager.Property.GetFileInfo("master-data") != null);
    }

    [Fact]
    public void MasterTablesLoadById()
    {
        Assert.Equal("データダウンロード", MixedTextMasterData.GetValue("MenuDialogDataDownloadTitle"));
        var ability = AbilityMasterData.Load("ABI0001");
        Assert.NotNull(ability);
        Assert.False(string.IsNullOrEmpty(ability.name_));
    }

    [Fact]
    public void SecondDownloadIsServedFromTheCache()
    {
        var before = host_.Requests;
        host_.Download();
        Assert.Equal(before, host_.Requests);
        Assert.NotNull(AbilityMasterData.Load("ABI0001"));
    }

    [Fact]
    public void TitleSceneLoadsThroughItsBundles()
    {
        AssetHostFixture.Run(ResourceLoader.LoadMainScene(ResourceLoaders.MainScene.Title).StartAsCoroutine());
        Assert.Equal("Title", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.True(AssetBundleManager.IsLoadedAssetBundle("title-scene"));
    }

    [Fact]
    public void UnknownIdsLoadNothing()
    {
        Assert.Null(AbilityMasterData.Load("ABI9999"));
        Assert.Null(ResourceLoader.Load<AbilityMasterDataBundle>("NoSuchTable", ResourceLoader.DataFolder.Ability));
    }
}
