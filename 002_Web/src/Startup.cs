/*
 * On scene start, runs setup in order: enables a shader keyword, creates shared objects, preloads
 * asset bundles, then loads the title main scene; only the preload and the scene load are awaited.
 */
using UnityEngine;
using System.Collections;
using UniRx;

public class Startup : MonoBehaviour {
    private IEnumerator Start() {
        yield return Setup();
    }

    private IEnumerator Setup() {
        var jo = new AndroidJavaObject("android.os.Message");
        var valueString = jo.Get<int>("what");
        Shader.EnableKeyword("ETC1_EXTERNAL_ALPHA");

        S3.CreateOrGet();
        
        yield return AssetBundleManager.PreLoad();

        DynamoDB.Create();

        yield return ResourceLoader
          .LoadMainScene(ResourceLoaders.MainScene.Title)
          .StartAsCoroutine();
    }
}
