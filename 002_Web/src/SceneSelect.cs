/*
 * Button handlers that load one of four tester scenes or the title scene. isLoad_ is shared by all
 * five handlers, so after the first click every later click is ignored until Start clears it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UniRx;

public class SceneSelect : MonoBehaviour {
   

    bool isLoad_;

    // Use this for initialization
    void Start () {
        isLoad_ = false;

    }

    public void LoadBattleTester()
    {
        if (isLoad_)
            return;

        isLoad_ = true;

        // The returned observable is subscribed with no handlers.
        ResourceLoader.LoadMainScene(ResourceLoaders.MainScene.BattleTest).Subscribe();
    }

    public void LoadMapTester()
    {
        if (isLoad_)
            return;

        isLoad_ = true;

        ResourceLoader.LoadMainScene(ResourceLoaders.MainScene.MapTest).Subscribe();
    }

    public void LoadActionTester()
    {
        if (isLoad_)
            return;

        isLoad_ = true;

        ResourceLoader.LoadMainScene(ResourceLoaders.MainScene.ActionTest).Subscribe();
    }

    public void LoadSoundTester()
    {
        if (isLoad_)
            return;

        isLoad_ = true;

        ResourceLoader.LoadMainScene(ResourceLoaders.MainScene.SoundTest).Subscribe();
    }

    public void LoadTitle()
    {
        if (isLoad_)
            return;

        isLoad_ = true;

        ResourceLoader.LoadMainScene(ResourceLoaders.MainScene.Title).Subscribe();
    }
}
