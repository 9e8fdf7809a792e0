/*
 * Toggles debug objects or additive scenes from input. Each configured entry pairs a trigger code
 * with an optional object and an optional scene name. Start resets each entry to hidden and
 * unloaded, then subscribes it to a per-frame observable. Key entries fire on key down, and touch
 * entries fire once three or more touches have been held for 1.5 seconds. Each trigger flips the
 * object's active state, and loads the scene if it is unloaded or unloads it if it is loaded.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;
using UniRx.Triggers;

public class DebugStarter : MonoBehaviour
{
    /// <summary>
    /// 指定のKeyCodeでオブジェクトの表示切り替え(シーンの読み込み)
    /// </summary>
    [SerializeField]
    KeyStartInfo[] keyStarterObject_ = new KeyStartInfo[0];

    [SerializeField]
    ClickStartInfo[] clickStarterObject_ = new ClickStartInfo[0];

    [Serializable]
    public enum TouchCode
    {
        Debug1,
    }

    [Serializable]
    public class StarterInfo<T>
    {
        public T code_;
        public GameObject object_;
        public string sceneName_;

        bool hasObject
        {
            get { return object_ != null; }
        }

        bool hasScene
        {
            get { return !string.IsNullOrEmpty(sceneName_); }
        }

        /// <summary>
        /// Object and scene are handled independently, so an entry that has both toggles both.
        /// </summary>
        public void Switch()
        {
            if (hasObject)
            {
                SwitchObj();
            }
            if (hasScene)
            {
                SwitchScene();
            }
        }

        public void Init()
        {
            if (hasObject)
            {
                object_.SetActive(false);
            }
            if (hasScene)
            {
                // Only a scene that is already loaded gets unloaded, which puts every entry in its
                // off state at startup.
                if (SceneManager.GetSceneByName(sceneName_).isLoaded)
                {
                    SceneManager.UnloadSceneAsync(sceneName_);
                }
            }
        }

        public void SwitchObj()
        {
            object_.SetActive(!object_.activeSelf);
        }

        public void SwitchScene()
        {
            var loaded = SceneManager.GetSceneByName(sceneName_).isLoaded;
            if (loaded)
            {
                SceneManager.UnloadSceneAsync(sceneName_);
            }
            else
            {
                // Additive loading keeps the scenes that are already open.
                SceneManager.LoadScene(sceneName_, LoadSceneMode.Additive);
            }
        }
    }

    [Serializable]
    public class KeyStartInfo : StarterInfo<KeyCode>
    {
    }

    [Serializable]
    public class ClickStartInfo : StarterInfo<TouchCode>
    {
    }

    void Start()
    {
        foreach(var i in keyStarterObject_)
        {
            // A per-iteration local, so each subscription's lambda toggles its own entry.
            var starter = i;
            starter.Init();
            KeyStarterObservable(starter.code_).Subscribe(_ => starter.Switch());
        }

        foreach(var i in clickStarterObject_)
        {
            var starter = i;
            starter.Init();
            DebugClick(starter.code_).Subscribe(_ => starter.Switch());
        }
    }

    /// <summary>
    /// TouchCode通知
    /// </summary>
    protected IObservable<Unit> DebugClick(TouchCode code)
    {
        return DebugTouch(code);
    }

    /// <summary>
    /// マウス
    /// </summary>
    protected IObservable<Unit> DebugMouse(TouchCode code)
    {
        var down = this.UpdateAsObservable().Where(_ => Input.GetMouseButtonDown(1));

        // Groups right-button presses into bursts that close after 200 ms without a press, and
        // reports bursts of two or more presses.
        return down
            .Buffer(down.Throttle(TimeSpan.FromMilliseconds(200)))
            .Where(c => c.Count >= 2)
            .Select(_ => Unit.Default);
    }

    /// <summary>
    /// タッチ
    /// </summary>
    protected IObservable<Unit> DebugTouch(TouchCode code)
    {
        var touchCount = 3;
        var interval = 1.5f;
        var countupObject = this.UpdateAsObservable()
            .Where(_ => Input.touchCount >= touchCount)
            .Select(_ => Time.unscaledDeltaTime);

        var downObject = this.UpdateAsObservable()
            .Where(_ => Input.touchCount < touchCount)
            .Select(_ => -1.0f);

        // Sums frame time while enough touches are held and resets to 0 on any frame with fewer.
        // Pairs of consecutive sums then fire only where the total crosses 1.5. At 60 fps that
        // happens around the 90th frame, and only once per hold, because later pairs are both at
        // or above 1.5.
        var downObservable = Observable.Merge(countupObject, downObject)
            .Scan((sum, add) => add < 0 ? 0 : Math.Max(0, sum + add))
            .Buffer(2, 1)
            .Where(x => x.Count == 2 && x[0] < interval && x[1] >= interval);

        // Publish with RefCount shares one counter among all subscribers, so several touch entries
        // fire on the same crossing.
        return downObservable.Select(_ => Unit.Default).Publish().RefCount();
    }

    protected IObservable<Unit> KeyStarterObservable(KeyCode k)
    {
		return this.UpdateAsObservable()
			.Where(_ => GetKeyDown(k));
    }

    private bool GetKeyDown(KeyCode k)
    {
        return Input.GetKeyDown(k);
    }
}
