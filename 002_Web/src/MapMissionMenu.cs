/*
 * Singleton entry point for the map's mission UI. The static ...OrSkip wrappers do nothing when no
 * instance exists. Start waits, through UniRx, for the first frame in which game data exists, then
 * creates either the multi-quest or the single-quest list window under the "MapMissionWindow"
 * child and keeps it hidden. The menu and detail coroutines each activate their window, wait for
 * it to close and deactivate it again. The menu also switches the map game state to Mission for
 * that time and resets it afterwards.
 */
using System;
using System.Collections;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

public class MapMissionMenu : SingletonBehaviour<MapMissionMenu>
{
    [SerializeField]
    private MapMissionDetailWindow missionDetail_;

    private MapMissionWindowBase missionWindow_;

    public static void ShowMissionMenuOrSkip()
    {
        if (Instance)
            Instance.OpenMissionMenu();
    }

    public static IEnumerator WaitForShowMissionMenuOrSkip()
    {
        if (Instance)
            yield return Instance.WaitForShowMissionMenu();
    }

    public static IEnumerator WaitForShowMissionDetailOrSkip(MissionData data)
    {
        if (Instance)
            yield return Instance.WaitForShowMissionDetail(data);
    }

    public static void ShowMissionDetailOrSkip(MissionData data)
    {
        if (Instance)
            Instance.ShowMissionDetail(data);
    }

    void Start()
    {
        // UpdateAsObservable emits every frame, Where drops frames without game data, and
        // FirstOrDefault ends the stream after the first match, so the window is created exactly
        // once.
        this
            .UpdateAsObservable()
            .Where(_ => MapBody.GetGameData() != null)
            .FirstOrDefault()
            .Subscribe(missionDetail_ => CreateMissionWindow());

        // The detail window starts hidden and is only activated while WaitForShowMissionDetail
        // runs.
        missionDetail_.gameObject.SetActive(false);
    }

    private void CreateMissionWindow()
    {
        const string MapMissionWindow = "MapMissionWindow";
        var parent = transform.Find(MapMissionWindow);
        // The prefab is instantiated under the parent, and the matching window script is added to
        // the parent itself, which then finds the layout through its own cached paths.
        if (MapBody.IsMapMultiQuest)
        {
            ResourceLoader.LoadAndInstantiate<GameObject>(
                "Mission/MapMissionMultiWindow", ResourceLoader.DataFolder.MapUI, parent, false, true);
            missionWindow_ = parent.gameObject.AddComponent<MapMultiMissionWindow>();
        }
        else
        {
            ResourceLoader.LoadAndInstantiate<GameObject>(
                "Mission/MapMissionWindow", ResourceLoader.DataFolder.MapUI, parent, false, true);
            missionWindow_ = parent.gameObject.AddComponent<MapMissionWindow>();
        }
        missionWindow_.gameObject.SetActive(false);
    }

    void OpenMissionMenu()
    {
        StartCoroutine(WaitForShowMissionMenu());
    }

    IEnumerator WaitForShowMissionMenu()
    {
        // Until game data has appeared, no window exists and the menu request returns without
        // showing anything.
        if (missionWindow_ == null)
        {
            yield break;
        }
        // NOTE: エディタのMapAvailableチェックだけでは
        // 抜けられない場合があるのでインスタンスの有無も判定に加えました。
        if (MapBody.Available)
        {
            // The state is set before the window opens and reset only after it has closed, so the
            // map stays in Mission state for the whole time the menu is up.
            MapBody.Instance.MapData.MapGameState = MapGameState.Mission;
        }
        missionWindow_.gameObject.SetActive(true);
        yield return missionWindow_.WaitForOpen2Close();
        missionWindow_.gameObject.SetActive(false);
        // NOTE: エディタのMapAvailableチェックだけでは
        // 抜けられない場合があるのでインスタンスの有無も判定に加えました。
        if (MapBody.Available)
        {
            MapBody.Instance.MapData.ResetGameState();
        }
    }

    void ShowMissionDetail(MissionData data)
    {
        StartCoroutine(WaitForShowMissionDetail(data));
    }

    IEnumerator WaitForShowMissionDetail(MissionData data)
    {
        if (missionDetail_ == null)
        {
            yield break;
        }
        missionDetail_.gameObject.SetActive(true);
        // Unlike the menu, this path reads MapBody.Instance.GameData without checking
        // MapBody.Available.
        yield return missionDetail_.Open(data, MapBody.Instance.GameData);
        missionDetail_.gameObject.SetActive(false);
    }
}
