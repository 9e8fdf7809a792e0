// Stand-in for UniRx.AsyncOperationExtensions: an engine AsyncOperation as a stream of itself once it is done.
extern alias Rx;
using System;
using UnityEngine;
using RxObservable = Rx::System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class AsyncOperationExtensions
    {
        public static IObservable<T> AsObservable<T>(this T asyncOperation) where T : AsyncOperation
        {
            return RxObservable.Select(Observable.FromCoroutine(() => Wait(asyncOperation)), _ => asyncOperation);
        }

        static System.Collections.IEnumerator Wait(AsyncOperation asyncOperation)
        {
            while (!asyncOperation.isDone) yield return null;
        }
    }
}
