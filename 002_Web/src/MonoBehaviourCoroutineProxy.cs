/*
 * Tracks at most one coroutine per struct tag on a MonoBehaviour in a table of State entries.
 * StartImpl stores the entry and runs the routine through the MonoBehaviourEx StartCoroutine
 * overload. That overload's completion callback removes the entry before calling onFinish.
 * RemoveImpl stops a routine and, on explicit stops, calls onStop. Suspend and Resume stop and
 * restart the same IEnumerator object rather than calling the factory again. OnEnable restarts
 * every entry that is not suspended, since deactivating the GameObject halts its coroutines while
 * the table keeps them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The class is its own key comparer: subclasses supply Equals and GetHashCode for the tag type,
/// and Awake passes this instance to the dictionary.
/// </summary>
public abstract class MonoBehaviourCoroutineProxy<T> : MonoBehaviour, IEqualityComparer<T> where T : struct
{
    public abstract bool Equals(T x, T y);

    public abstract int GetHashCode(T obj);

    private Dictionary<T, State> CoroutineTable
    {
        get;
        set;
    }

    void Awake()
    {
        CoroutineTable = new Dictionary<T, State>(this);
    }

    void OnEnable()
    {
        var values = CoroutineTable.Values;
        foreach (var state in values.Where(c => !c.Suspending))
        {
            this.StartCoroutine(state.Routine, state.OnCompleted);
        }
    }

    public bool StartIfNotWorking(T tag, System.Func<IEnumerator> coroutine, System.Action onFinish = null, System.Action onStop = null)
    {
        // Returns false without calling the factory, so no IEnumerator is created for a tag
        // already present.
        if (CoroutineTable.ContainsKey(tag)) { return false; }
        
        StartImpl(tag, coroutine(), onFinish, onStop);
       
        return true;
    }
        
    public void StartAnyway(T tag, System.Func<IEnumerator> coroutine, System.Action onFinish = null, System.Action onStop = null)
    {
        StartAnyway(tag, coroutine(), onFinish, onStop);
    }
    
    public void StartAnyway(T tag, IEnumerator coroutine, System.Action onFinish = null, System.Action onStop = null)
    {
        // Stops any routine already under the tag and fires its onStop before the new one takes
        // the slot.
        RemoveImpl(tag, true);
        StartImpl(tag, coroutine, onFinish, onStop);
    }

    public bool Suspend(T tag)
    {
        var state = CoroutineTable.GetValueOrDefault(tag);
        // Returns false on an inactive object, because StartCoroutine cannot run there and the
        // state must not be flipped.
        if (!gameObject.activeInHierarchy) return false;
        if (state == null || state.Suspending) return false;

        StopCoroutine(state.Routine);
        state.Suspending = true;

        return true;
    }
    
    public bool Resume(T tag)
    {
        var state = CoroutineTable.GetValueOrDefault(tag);
        if (!gameObject.activeInHierarchy) return false;
        if (state == null || !state.Suspending) return false;

        // Reuses the stored OnCompleted, so finishing after a resume still removes the entry and
        // calls onFinish.
        this.StartCoroutine(state.Routine, state.OnCompleted);
        state.Suspending = false;

        return true;
    }

    public void Stop(T tag)
    {
        RemoveImpl(tag, true);
    }

    public void StopAll()
    {
        // Keys are copied first because RemoveImpl removes from the dictionary inside the loop.
        var tags = CoroutineTable.Keys.ToArray();
        foreach (var tag in tags)
        {
            RemoveImpl(tag, true);
        }
    }

    public bool IsRunning(T tag)
    {
        return CoroutineTable.ContainsKey(tag);
    }

    public IEnumerable<T> RunningKeys
    {
        get { return CoroutineTable.Keys; }
    }

    public bool Exist()
    {
        return CoroutineTable.Count > 0;
    }

    void StartImpl(T tag, IEnumerator coroutine, System.Action onFinish, System.Action onStop)
    {
        System.Action onCompleted =
            () =>
            {
                // Passing false means natural completion skips onStop. Because the entry is gone
                // before onFinish runs, onFinish can start the same tag again.
                RemoveImpl(tag, false);
                if (onFinish != null) onFinish();
            };
        CoroutineTable[tag] = new State(coroutine, onStop) { OnCompleted = onCompleted };

        this.StartCoroutine(coroutine, onCompleted);
    }

    bool RemoveImpl(T tag, bool callStopCallback)
    {
        // An unknown tag returns false, so Stop on a missing tag does nothing.
        if (!CoroutineTable.ContainsKey(tag)) return false;

        var state = CoroutineTable[tag];
        if (state != null)
        {
            StopCoroutine(state.Routine);
            if (callStopCallback && state.OnStopped != null) state.OnStopped();
        }

        CoroutineTable.Remove(tag);
        return true;
    }

    class State
    {
        public IEnumerator Routine { get; set; }
        public bool Suspending { get; set; }
        public System.Action OnStopped { get; set; }
        public System.Action OnCompleted { get; set; }

        public State(IEnumerator routine, System.Action onStopped)
        {
            Routine = routine;
            Suspending = false;
            OnStopped = onStopped;
        }
    }
}

public static class MonoBehaviourCoroutineProxyEx
{
    public static bool IsRunningOrDefault<T>(this MonoBehaviourCoroutineProxy<T> self, T tag) where T : struct
    {
        // Unity's null check also treats a destroyed proxy as not running.
        return self != null && self.IsRunning(tag);
    }
}
