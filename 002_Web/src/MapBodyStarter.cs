/*
 * Loads the map scene behind a fade, then passes quests on to the MapBody singleton.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using System.Collections;
using UniRx;

// 確認用。マップの本体呼び出し
public static class MapBodyStarter
{
    static float fadeTime_ = 0.5f;
    public static float FadeTime { get { return fadeTime_; } set { fadeTime_ = value; } }

    static LoadSceneMode loadMode_;
    public static LoadSceneMode LoadMode { get { return loadMode_; } set { loadMode_ = value; } }

    public static IEnumerator Load()
    {
        AudioManager.PlaySe("SStart", -1);
        // Load reads FadeTime and LoadMode while it runs, so set them before starting it.
        yield return FadeManager.StartFade(FadeManager.FadeType.MAP_FADE_OUT, FadeTime);
        BaseWebOperator.OnPausedApp = Singleton<OnPausedAppInGame>.Instance;
        yield return ResourceLoader.LoadMainScene(ResourceLoaders.MainScene.Game, LoadMode).StartAsCoroutine();
        yield return MapScenarioObjects.LoadScenarioScene();
        // Start uses SingletonBehaviour<MapBody>.Instance, so this wait must finish before Start
        // is called.
        yield return new WaitUntil(() => SingletonBehaviour<MapBody>.IsValid);
    }

    // クエスト開始
    public static void Start(QuestStartData questData, System.Action<QuestResultData> onFinished)
        => SingletonBehaviour<MapBody>.Instance.StartQuest(questData, onFinished);
}
