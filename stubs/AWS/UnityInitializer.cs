// Stand-in for Amazon.UnityInitializer (AWS SDK for Unity): the SDK's main-thread hook on a game object; the SDK's
// callbacks run in that object's Update, as in Unity.
using System;
using System.Collections.Generic;

namespace Amazon
{
    public class UnityInitializer : UnityEngine.MonoBehaviour
    {
        static readonly Queue<Action> callbacks_ = new Queue<Action>();

        public static void AttachToGameObject(UnityEngine.GameObject gameObject)
        {
            UnityEngine.Debug.Log("AWS stand-in: attached to " + gameObject.name);
            if (gameObject.GetComponent<UnityInitializer>() == null)
            {
                gameObject.AddComponent<UnityInitializer>();
            }
        }

        /// <summary>Runs the callback on the main thread, in the next Update.</summary>
        public static void Post(Action callback)
        {
            lock (callbacks_)
            {
                callbacks_.Enqueue(callback);
            }
        }

        void Update()
        {
            while (true)
            {
                Action callback;
                lock (callbacks_)
                {
                    if (callbacks_.Count == 0)
                    {
                        return;
                    }
                    callback = callbacks_.Dequeue();
                }
                callback();
            }
        }
    }
}
