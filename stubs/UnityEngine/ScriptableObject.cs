// Stand-in for UnityEngine.ScriptableObject: a data object outside the hierarchy.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            foreach (var name in new[] { "Awake", "OnEnable" })
            {
                var method = EngineLoop.FindMethod(type, name);
                if (method != null && method.GetParameters().Length == 0) method.Invoke(instance, null);
            }
            return instance;
        }
    }
}
