// Stand-in for UniRx.UnityEventExtensions: a UnityEvent's invocations as a stream.
extern alias Rx;
using System;
using UnityEngine.Events;
using RxObservable = Rx::System.Reactive.Linq.Observable;
using Disposable = Rx::System.Reactive.Disposables.Disposable;

namespace UniRx
{
    public static class UnityEventExtensions
    {
        public static IObservable<Unit> AsObservable(this UnityEvent unityEvent)
        {
            return RxObservable.Create<Unit>(observer =>
            {
                UnityAction call = () => observer.OnNext(Unit.Default);
                unityEvent.AddListener(call);
                return Disposable.Create(() => unityEvent.RemoveListener(call));
            });
        }

        public static IObservable<T> AsObservable<T>(this UnityEvent<T> unityEvent)
        {
            return RxObservable.Create<T>(observer =>
            {
                UnityAction<T> call = observer.OnNext;
                unityEvent.AddListener(call);
                return Disposable.Create(() => unityEvent.RemoveListener(call));
            });
        }
    }
}
