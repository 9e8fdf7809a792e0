// Stand-in for UnityEngine.Component: a part of a GameObject; forwards lookups to it.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObject_;

        public GameObject gameObject { get { return gameObject_; } }
        public Transform transform { get { return gameObject_?.transform_; } }
        public override string name
        {
            get { return gameObject_ != null ? gameObject_.name : base.name; }
            set { if (gameObject_ != null) gameObject_.name = value; else base.name = value; }
        }
        public string tag { get { return gameObject_.tag; } set { gameObject_.tag = value; } }

        public T GetComponent<T>() { return gameObject_.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject_.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObject_.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject_.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObject_.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type t, bool includeInactive = false) { return gameObject_.GetComponentInChildren(t, includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObject_.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject_.GetComponentsInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) { return gameObject_.GetComponentsInChildren(t, includeInactive); }
        public T GetComponentInParent<T>() { return gameObject_.GetComponentInParent<T>(); }
        public Component GetComponentInParent(Type t) { return gameObject_.GetComponentInParent(t); }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            gameObject_.SendMessage(methodName, value, options);
        }
        public void SendMessage(string methodName, SendMessageOptions options) { gameObject_.SendMessage(methodName, null, options); }

        internal override void DestroyInternal()
        {
            EngineLoop.DestroyComponent(this);
        }
    }
}
