/*
 * Coroutine helpers cover running a routine and then a callback, running several in parallel and
 * waiting for all, and driving a progress callback over a duration in scaled or unscaled time. The
 * zip form starts each routine with its own decrementing counter callback and waits for zero.
 */
using System;
using System.Collections;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

public static class MonoBehaviourEx
{
    static IEnumerator StartCoroutineImpl(IEnumerator routine, Action onFinish)
    {
        // Yielding the IEnumerator runs it as a nested coroutine and resumes here only after it
        // ends, so onFinish is skipped if the routine is stopped.
        yield return routine;
        if (onFinish != null) onFinish();
    }

    static IEnumerator StartCoroutineZipImpl(MonoBehaviour self, params IEnumerator[] coroutines)
    {
        // With no coroutines, remain starts at 0 and WaitWhile ends at once.
        int remain = coroutines.Length;
        foreach (var c in coroutines)
        {
            self.StartCoroutine(c, () => { --remain; });
        }

        yield return new WaitWhile(() => remain > 0);
    }

    public static Coroutine StartCoroutine(this MonoBehaviour self, IEnumerator routine, Action onFinish)
    {
        return self.StartCoroutine(StartCoroutineImpl(routine, onFinish));
    }

    public static Coroutine StartCoroutineZip(this MonoBehaviour self, params IEnumerator[] coroutines)
    {
        return self.StartCoroutine(StartCoroutineZipImpl(self, coroutines));
    }

    public static Coroutine StartCoroutineZip(this MonoBehaviour self, Action onFinish, params IEnumerator[] coroutines)
    {
        return self.StartCoroutine(StartCoroutineImpl(StartCoroutineZipImpl(self, coroutines), onFinish));
    }

    public static IEnumerator WaitForSeconds(float seconds, Action<float> update)
    {
        var end = Time.time + seconds;
        while (Time.time < end)
        {
            // Progress rises toward 1, e.g. seconds 2 with 0.5 s left gives 1 − 0.5/2 = 0.75.
            update(1.0f - (float)(end - Time.time) / seconds);
            yield return null;
        }

        // Guarantees a final exact 1 even if the last frame overshot end. With seconds ≤ 0 the
        // loop is skipped and only this call runs.
        update(1);
    }

    /// <summary>
    /// Uses realtimeSinceStartup, so progress ignores timeScale and pauses.
    /// </summary>
    public static IEnumerator WaitForRealSeconds(float seconds, Action<float> update)
    {
        var end = Time.realtimeSinceStartup + seconds;
        while (Time.realtimeSinceStartup < end)
        {
            update(1.0f - (float)(end - Time.realtimeSinceStartup) / seconds);
            yield return null;
        }

        update(1);
    }

    public static IEnumerator WaitForSeconds(this MonoBehaviour self, float seconds, Action<float> update)
    {
        return WaitForSeconds(seconds, update);
    }

    /// <summary>
    /// Emits the selector's value each Update, dropping values equal to the previous one.
    /// </summary>
    public static System.IObservable<T> UpdateDistinctUntilChanged<T>(this MonoBehaviour self, Func<Unit, T> selector)
    {
        return self.UpdateAsObservable().Select(selector).DistinctUntilChanged();
    }
}
