// Stand-in for UniRx.ObserveExtensions: polls a value once a frame and streams it when it changes.
extern alias Rx;
using System;
using System.Collections.Generic;
using RxObservable = Rx::System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class ObserveExtensions
    {
        /// <summary>Emits the property now and in each frame where it differs from the last; completes when source is gone
        /// (a destroyed engine object).</summary>
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector) where TSource : class
        {
            return RxObservable.Create<TProperty>(observer =>
            {
                var last = propertySelector(source);
                observer.OnNext(last);
                IDisposable frames = null;
                frames = Observable.EveryUpdate().Subscribe(_ =>
                {
                    var engineObject = source as UnityEngine.Object;
                    if (source == null || ((object)engineObject != null && engineObject == null))
                    {
                        observer.OnCompleted();
                        frames.Dispose();
                        return;
                    }
                    var current = propertySelector(source);
                    if (EqualityComparer<TProperty>.Default.Equals(last, current)) return;
                    last = current;
                    observer.OnNext(current);
                });
                return frames;
            });
        }
    }
}
