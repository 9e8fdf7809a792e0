// Stand-in for UniRx.MainThreadDispatcher: a hidden MonoBehaviour on a DontDestroyOnLoad GameObject that runs UniRx's
// coroutines, frame streams and main-thread work on the engine loop. Made on first use, again after it was destroyed.
using System;
using System.Collections;
using System.Collections.Concurrent;
using UnityEngine;

namespace UniRx
{
    public sealed class MainThreadDispatcher : MonoBehaviour
    {
        static MainThreadDispatcher instance_;
        static readonly ConcurrentQueue<Action> actions_ = new ConcurrentQueue<Action>();

        internal static readonly Subject<Unit> update_ = new Subject<Unit>();
        internal static readonly Subject<Unit> fixedUpdate_ = new Subject<Unit>();
        internal static readonly Subject<Unit> endOfFrame_ = new Subject<Unit>();

        /// Makes the dispatcher if there is none (called on the main thread).
        internal static MainThreadDispatcher Ensure()
        {
            if (instance_ == null)
            {
                var go = new GameObject("MainThreadDispatcher");
                go.hideFlags = HideFlags.HideInHierarchy;
                DontDestroyOnLoad(go);
                instance_ = go.AddComponent<MainThreadDispatcher>();
            }
            return instance_;
        }

        /// Runs action in the next Update, whatever thread posts it.
        internal static void Post(Action action)
        {
            actions_.Enqueue(action);
        }

        internal static Coroutine Run(IEnumerator routine)
        {
            return Ensure().StartCoroutine(routine);
        }

        internal static void Stop(Coroutine running)
        {
            if (instance_ != null) instance_.StopCoroutine(running);
        }

        /// Runs one piece of main-thread work; its exception is logged, as the engine does, and the rest still run.
        internal static void Execute(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        void Start()
        {
            StartCoroutine(EveryFixedUpdate());
            StartCoroutine(EveryEndOfFrame());
        }

        void Update()
        {
            Action action;
            while (actions_.TryDequeue(out action)) Execute(action);
            Scheduler.Pump();
            update_.OnNext(Unit.Default);
        }

        IEnumerator EveryFixedUpdate()
        {
            while (true)
            {
                fixedUpdate_.OnNext(Unit.Default);
                yield return new WaitForFixedUpdate();
            }
        }

        IEnumerator EveryEndOfFrame()
        {
            while (true)
            {
                yield return new WaitForEndOfFrame();
                endOfFrame_.OnNext(Unit.Default);
            }
        }
    }
}
