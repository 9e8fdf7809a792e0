// Stand-in for UnityEngine.AndroidJavaObject: there is no Java VM; calls return defaults, and a Java object asked for is another stand-in object, so call chains never throw.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            Debug.Log("Android bridge stand-in: new AndroidJavaObject(" + className + ")");
        }

        static T Default<T>()
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(typeof(T).Name);
            return default(T);
        }

        public T Get<T>(string fieldName)
        {
            return Default<T>();
        }

        public T GetStatic<T>(string fieldName)
        {
            return Default<T>();
        }

        public void Call(string methodName, params object[] args)
        {
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Default<T>();
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Default<T>();
        }

        public void Dispose()
        {
        }
    }
}
