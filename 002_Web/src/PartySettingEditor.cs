/*
 * Controls the party-setting scene, which is loaded additively. Initialize passes a character list
 * to the scene's BattleStartUpPartySetting. Close sends that setting's party list to
 * OnCloseObservable subscribers and then unloads the scene.
 */
using System.Collections;
using System;
using UniRx;
using UnityEngine.SceneManagement;

public class PartySettingEditor : SingletonBehaviour<PartySettingEditor>
{
	public const string SceneName = "PartySettingEditor";

    UniRx.Subject<System.Collections.Generic.List<BattleYaorozuData>> onClose_
        = new UniRx.Subject<System.Collections.Generic.List<BattleYaorozuData>>();

    public IObservable<System.Collections.Generic.List<BattleYaorozuData>> OnCloseObservable()
    {
        return onClose_.AsObservable();
    }

    public void Initialize(System.Collections.Generic.List<BattleStartUpCharaData> list)
    {
        SingletonBehaviour<BattleStartUpPartySetting>.Instance.Init(list);
    }

    public void Close()
    {
        // Subscribers receive the list before the unload, while the party setting is still in
        // place.
        onClose_.OnNext(SingletonBehaviour<BattleStartUpPartySetting>.Instance.PartyList);
        UnloadScene();
    }

    public static IEnumerator LoadScene()
    {
        Scene scene = SceneManager.GetSceneByName(SceneName);
        if (scene.isLoaded)
        {
            // An already loaded scene is left as is, so repeated calls do not stack copies.
            yield break;
        }
        SceneManager.LoadScene(SceneName, LoadSceneMode.Additive);
        // LoadScene completes on a later frame, so the handle is fetched again after the call and
        // yielded.
        scene = SceneManager.GetSceneByName(SceneName);
        yield return scene;
    }

    public static void UnloadScene()
    {
        SceneManager.UnloadSceneAsync(SceneName);
    }
}
