// Stand-in for UniRx.ObservableExtensions: Subscribe with actions; a missing onNext is ignored, a missing onError rethrows.
using System;
using System.Runtime.ExceptionServices;

namespace UniRx
{
    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source)
        {
            return source.Subscribe(new ActionObserver<T>(null, null, null));
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(new ActionObserver<T>(onNext, null, null));
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError)
        {
            return source.Subscribe(new ActionObserver<T>(onNext, onError, null));
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action onCompleted)
        {
            return source.Subscribe(new ActionObserver<T>(onNext, null, onCompleted));
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            return source.Subscribe(new ActionObserver<T>(onNext, onError, onCompleted));
        }

        sealed class ActionObserver<T> : IObserver<T>
        {
            readonly Action<T> onNext_;
            readonly Action<Exception> onError_;
            readonly Action onCompleted_;

            public ActionObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
            {
                onNext_ = onNext;
                onError_ = onError;
                onCompleted_ = onCompleted;
            }

            /// <summary>
            /// Unlike the observer behind UniRx's Subscribe, which ignores OnNext, OnError and
            /// OnCompleted once OnError or OnCompleted has run, this stub keeps no stopped flag and
            /// passes every later call on to the actions.
            /// </summary>
            public void OnNext(T value) { if (onNext_ != null) onNext_(value); }

            public void OnError(Exception error)
            {
                if (onError_ == null) ExceptionDispatchInfo.Capture(error).Throw();
                onError_(error);
            }

            public void OnCompleted() { if (onCompleted_ != null) onCompleted_(); }
        }
    }
}
