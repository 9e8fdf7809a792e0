// Stand-in for UnityEngine.SceneManagement.SceneManager: loads scenes by name (or path) at the start of the next frame;
// a single load destroys the objects of the old scenes except those kept by DontDestroyOnLoad.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static readonly Scene DontDestroyOnLoadScene = new Scene("DontDestroyOnLoad");
        const string FirstScene = "Startup";
        static readonly List<string> loaded_ = new List<string> { FirstScene };
        static readonly List<KeyValuePair<AsyncOperation, System.Action>> pending_ = new List<KeyValuePair<AsyncOperation, System.Action>>();
        static Scene active_ = new Scene(FirstScene);

        public static Scene GetActiveScene() { return active_; }
        public static Scene GetSceneByName(string name) { return loaded_.Contains(name) ? new Scene(name) : default(Scene); }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { LoadSceneAsync(sceneName, mode); }

        /// sceneName is a name or a path ("Assets/Scenes/Title.unity"); the scene is named by the file name.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            sceneName = System.IO.Path.GetFileNameWithoutExtension(sceneName);
            return Queue(() =>
            {
                if (mode == LoadSceneMode.Single)
                {
                    foreach (var go in EngineLoop.objects_.ToArray())
                    {
                        if (go.transform.parent == null && go.scene != DontDestroyOnLoadScene) Object.DestroyImmediate(go);
                    }
                    loaded_.Clear();
                }
                if (!loaded_.Contains(sceneName)) loaded_.Add(sceneName);
                if (mode == LoadSceneMode.Single) active_ = new Scene(sceneName);
                Debug.Log("Scene loaded: " + sceneName);
            });
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return Queue(() =>
            {
                foreach (var go in EngineLoop.objects_.ToArray())
                {
                    if (go.transform.parent == null && go.scene.name == sceneName) Object.DestroyImmediate(go);
                }
                loaded_.Remove(sceneName);
                if (active_.name == sceneName) active_ = new Scene(loaded_.FirstOrDefault());
            });
        }

        static AsyncOperation Queue(System.Action action)
        {
            var operation = new AsyncOperation();
            pending_.Add(new KeyValuePair<AsyncOperation, System.Action>(operation, action));
            return operation;
        }

        internal static bool IsLoaded(string name) { return loaded_.Contains(name); }

        /// Stand-in hook: the engine loop carries out the queued loads at the start of a frame.
        internal static void ProcessLoads()
        {
            foreach (var pending in pending_.ToArray())
            {
                pending_.Remove(pending);
                pending.Value();
                pending.Key.Complete();
            }
        }

        internal static void Reset()
        {
            pending_.Clear();
            loaded_.Clear();
            loaded_.Add(FirstScene);
            active_ = new Scene(FirstScene);
        }
    }
}
