/*
 * Keeps one registry of handlers that must react when an asset download completes, and calls them
 * all on completion. Both handler base classes register themselves with the
 * AssetDownloadHandlerManager singleton in their constructors, so creating a handler is enough to
 * subscribe it. AssetDownloadHandlerManager.OnDownload then drops null entries and calls
 * OnDownload on each registered handler. Remove is the only way to unsubscribe.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;

/// <summary>
/// ダウンロードアセット実行関数
/// BundleLoaderCacheはジェネリック継承なので、それぞれの派生クラスに
/// エリア分けしたクラスを作成し、また、Singleton管理したほうが、(アドレスが違うので)キャッシュバグ減る
/// はず
/// </summary>
public abstract class AAssetDownloadHandler : IAssetsDownloadHandler {
    protected AAssetDownloadHandler() {
        // Registration runs before the derived constructor body, so a half-built handler is
        // already in the set.
        Singleton<AssetDownloadHandlerManager>.Instance.Register(this);
    }

    /// <summary>
    /// アセットダウンロード完了する
    /// 呼び出しタイミングは、ダウンロード完了
    /// </summary>
    public void OnDownload() {
    }
}
public abstract class SingletonAssetDownloadHandler<T> : Singleton<T>, IAssetsDownloadHandler
    where T : class, new() {

    /// <summary>
    /// アセットダウンロード完了する
    /// 呼び出しタイミングは、ダウンロード完了
    /// ダウンロードのタイミングで、呼び出したい
    /// </summary>
    abstract public void OnDownload();

    protected SingletonAssetDownloadHandler() {
        Singleton<AssetDownloadHandlerManager>.Instance.Register(this);
    }
}



public class AssetDownloadHandlerManager : Singleton<AssetDownloadHandlerManager> {
    private HashSet<IAssetsDownloadHandler> targets_ = new HashSet<IAssetsDownloadHandler>();

    public AssetDownloadHandlerManager() {
    }

    public void OnDownload() {
        // The set holds strong references, so a handler stays registered until Remove is called.
        targets_.RemoveWhere(t => t == null);

        foreach (var target in targets_) {
            target.OnDownload();
        }
    }

    /// <summary>
    /// 登録
    /// </summary>
    /// <param name="self"></param>
    public void Register(IAssetsDownloadHandler self) {
        // HashSet semantics: registering the same instance twice keeps one entry, so it is
        // notified once per download.
        targets_.Add(self);
    }

    /// <summary>
    /// 削除
    /// </summary>
    /// <param name="self"></param>
    public void Remove(IAssetsDownloadHandler self) {
        targets_.Remove(self);
    }
}
