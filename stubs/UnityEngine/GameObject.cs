// Stand-in for UnityEngine.GameObject: a named node of the hierarchy holding components; activation runs the lifecycle.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components_ = new List<Component>();
        internal Transform transform_;
        internal Scene scene_;
        bool activeSelf_ = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform_ = new Transform();
            Attach(transform_);
            EngineLoop.Register(this);
            foreach (var type in components) AddComponent(type);
        }

        public Transform transform { get { return transform_; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any number is kept here, while Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is kept here, while Unity throws when the tag is not defined in the project's
        /// tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public Scene scene { get { return transform_.parent != null ? transform_.root.gameObject.scene_ : scene_; } }
        public bool activeSelf { get { return activeSelf_; } }
        public bool activeInHierarchy
        {
            get { return !destroyed_ && activeSelf_ && (transform_.parent == null || transform_.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelf_ == value) return;
            activeSelf_ = value;
            EngineLoop.RefreshTree(this);
        }

        /// Stand-in hook: sets activeSelf without running the lifecycle (Instantiate runs it once the copy is whole).
        internal void SetActiveQuietly(bool value) { activeSelf_ = value; }

        internal void Attach(Component component)
        {
            component.gameObject_ = this;
            components_.Add(component);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == transform_.GetType()) return null;
                var rect = (Transform)Activator.CreateInstance(componentType, true);
                transform_.ReplaceWith(rect);
                components_[components_.IndexOf(transform_)] = rect;
                rect.gameObject_ = this;
                transform_ = rect;
                return rect;
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            Attach(component);
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var t in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (t != null && GetComponent(t) == null) AddComponent(t);
                }
            }
            EngineLoop.RefreshComponent(component);
            return component;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in components_) if (!c.destroyed_ && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components_.Where(c => !c.destroyed_ && type.IsInstanceOfType(c)).ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        // The object's own component is found even while it is inactive, as the engine does; its children only when active.
        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            return GetComponents(type).FirstOrDefault() ?? ComponentsInChildren(type, includeInactive).FirstOrDefault();
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return ComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return ComponentsInChildren(type, includeInactive).ToArray(); }
        internal IEnumerable<Component> ComponentsInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (var c in GetComponents(type)) yield return c;
            foreach (var child in transform_.children_.ToArray())
            {
                foreach (var c in child.gameObject.ComponentsInChildren(type, includeInactive)) yield return c;
            }
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component GetComponentInParent(Type type)
        {
            for (var t = transform_; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            EngineLoop.SendMessage(this, methodName, value, options);
        }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        /// Finds an active GameObject by name, or by a path "a/b" from a root.
        public static GameObject Find(string name)
        {
            return EngineLoop.FindGameObject(name);
        }

        internal override void DestroyInternal()
        {
            EngineLoop.DestroyGameObject(this);
        }
    }
}
