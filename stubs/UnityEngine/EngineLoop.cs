// Stand-in: the engine's player loop (not a Unity API); the start program and tests drive frames with it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects_ = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys_ = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods_ = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        /// One frame: Start for new behaviours, Update, coroutines, animators, LateUpdate, end-of-frame coroutines, pending destroys.
        public static void Step()
        {
            Time.Advance();
            SceneManager.ProcessLoads();
            var behaviours = Behaviours();
            foreach (var b in behaviours)
            {
                if (b.started_ || !b.isActiveAndEnabled || !b.awoken_) continue;
                b.started_ = true;
                var result = Call(b, "Start");
                if (result is System.Collections.IEnumerator routine) b.StartCoroutine(routine);
            }
            // Step never calls FixedUpdate, which Unity runs on its fixed physics timestep.
            foreach (var b in behaviours) if (b.started_ && b.isActiveAndEnabled) Call(b, "Update");
            ResumeCoroutines(false);
            foreach (var a in Components<Animator>()) if (a.isActiveAndEnabled) a.Advance();
            foreach (var b in behaviours) if (b.started_ && b.isActiveAndEnabled) Call(b, "LateUpdate");
            ResumeCoroutines(true);
            foreach (var pending in pendingDestroys_.ToArray())
            {
                if (pending.Value > Time.time) continue;
                pendingDestroys_.Remove(pending);
                DestroyNow(pending.Key);
            }
        }

        /// Steps frames, yielding about 1 ms of real time between frames, until done() or the timeout (real seconds).
        public static bool RunUntil(Func<bool> done, float timeoutSeconds = 10f)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            while (!done())
            {
                if (watch.Elapsed.TotalSeconds > timeoutSeconds) return done();
                Step();
                System.Threading.Thread.Sleep(1);
            }
            return true;
        }

        public static void RunFrames(int frames)
        {
            for (var i = 0; i < frames; i++) Step();
        }

        /// Destroys every object and clears scenes and time (tests).
        public static void Reset()
        {
            foreach (var go in objects_.ToArray()) if (go.transform_.parent == null) DestroyNow(go);
            objects_.Clear();
            pendingDestroys_.Clear();
            SceneManager.Reset();
            Time.Reset();
            Input.tapFrame_ = int.MinValue;
        }

        static List<MonoBehaviour> Behaviours() => Components<MonoBehaviour>();

        static List<T> Components<T>() where T : Component
        {
            var list = new List<T>();
            foreach (var go in objects_.ToArray())
            {
                foreach (var c in go.components_.ToArray()) if (c is T t) list.Add(t);
            }
            return list;
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var b in Behaviours())
            {
                foreach (var c in b.coroutines_.ToArray()) if (c.IsReady(endOfFrame)) c.Advance();
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            if (methods_.TryGetValue(key, out var method)) return method;
            for (var t = type; t != null && method == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod);
            }
            return methods_[key] = method;
        }

        /// Calls a lifecycle method by name; an exception is logged, as the engine does.
        static object Call(MonoBehaviour b, string name)
        {
            var method = FindMethod(b.GetType(), name);
            if (method == null || method.GetParameters().Length != 0) return null;
            try
            {
                return method.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        /// The value, or where given argumentFor's answer for the method's one parameter's type, is the method's argument.
        internal static void SendMessage(GameObject go, string methodName, object value, SendMessageOptions options, Func<Type, object> argumentFor = null)
        {
            var received = false;
            foreach (var c in go.components_.ToArray())
            {
                if (!(c is MonoBehaviour b)) continue;
                var method = FindMethod(b.GetType(), methodName);
                if (method == null) continue;
                received = true;
                try
                {
                    var parameters = method.GetParameters();
                    method.Invoke(b, parameters.Length == 0 ? null : new[] { argumentFor == null ? value : argumentFor(parameters[0].ParameterType) });
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        internal static void Register(GameObject go)
        {
            go.scene_ = SceneManager.GetActiveScene();
            objects_.Add(go);
        }

        /// Runs Awake/OnEnable/OnDisable for every behaviour below go whose state changed.
        internal static void RefreshTree(GameObject go)
        {
            foreach (var c in go.components_.ToArray()) RefreshComponent(c);
            foreach (var child in go.transform_.children_.ToArray()) RefreshTree(child.gameObject);
        }

        internal static void RefreshComponent(Component c)
        {
            if (!(c is MonoBehaviour b) || b.destroyed_) return;
            var go = b.gameObject;
            if (!b.awoken_)
            {
                if (!go.activeInHierarchy) return;
                b.awoken_ = true;
                Call(b, "Awake");
                if (b.destroyed_) return;
            }
            var enable = b.isActiveAndEnabled;
            if (enable && !b.enableCalled_)
            {
                b.enableCalled_ = true;
                Call(b, "OnEnable");
            }
            else if (!enable && b.enableCalled_)
            {
                b.enableCalled_ = false;
                Call(b, "OnDisable");
                if (!go.activeInHierarchy) b.StopAllCoroutines();
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj == null) return;
            pendingDestroys_.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            obj.DestroyInternal();
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed_) return;
            foreach (var child in go.transform_.children_.ToArray()) DestroyGameObject(child.gameObject);
            foreach (var c in go.components_.ToArray()) if (!(c is Transform)) DestroyComponent(c);
            go.transform_.Detach();
            go.transform_.destroyed_ = true;
            go.destroyed_ = true;
            objects_.Remove(go);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.destroyed_ || c is Transform) return;
            if (c is MonoBehaviour b)
            {
                b.StopAllCoroutines();
                if (b.enableCalled_)
                {
                    b.enableCalled_ = false;
                    Call(b, "OnDisable");
                }
                if (b.awoken_) Call(b, "OnDestroy");
                b.StopAllCoroutines();
            }
            c.destroyed_ = true;
            c.gameObject_.components_.Remove(c);
        }

        internal static void KeepOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            // Any object is accepted here and its root is moved. Unity's DontDestroyOnLoad works
            // only on root objects, or on components of root objects, and warns otherwise.
            go.transform_.root.gameObject.scene_ = SceneManager.DontDestroyOnLoadScene;
        }

        internal static GameObject FindGameObject(string path)
        {
            var parts = path.Split('/');
            var absolute = path.StartsWith("/");
            var names = parts.Where(p => p.Length > 0).ToArray();
            foreach (var go in objects_.ToArray())
            {
                if (!go.activeInHierarchy || go.name != names[names.Length - 1]) continue;
                var t = go.transform_;
                var i = names.Length - 2;
                for (; i >= 0; i--)
                {
                    t = t.parent;
                    if (t == null || t.name != names[i]) break;
                }
                if (i < 0 && (!absolute || t.parent == null)) return go;
            }
            return null;
        }

        internal static IEnumerable<Object> FindActive(Type type)
        {
            foreach (var go in objects_.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.components_) if (!c.destroyed_ && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            return InstanceCloner.Clone(original, parent, worldPositionStays, position, rotation);
        }
    }
}
