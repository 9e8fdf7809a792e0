// Stand-in for UniRx.Observable (coroutine bridge and frame streams): runs on the engine loop through MainThreadDispatcher.
extern alias Rx;
using System;
using System.Collections;
using System.Runtime.ExceptionServices;
using UnityEngine;
using RxObservable = Rx::System.Reactive.Linq.Observable;

namespace UniRx
{
    public static partial class Observable
    {
        // coroutine bridge
        public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine, bool publishEveryYield = false)
        {
            return FromCoroutine(_ => coroutine(), publishEveryYield);
        }

        /// <summary>Runs the coroutine on the dispatcher at each subscription; emits Unit when it ends (and at each yield if
        /// publishEveryYield), or its exception. Disposing the subscription stops it.</summary>
        public static IObservable<Unit> FromCoroutine(Func<CancellationToken, IEnumerator> coroutine, bool publishEveryYield = false)
        {
            return RxObservable.Create<Unit>(observer =>
            {
                var cancel = new BooleanDisposable();
                var running = MainThreadDispatcher.Run(RunCoroutine(coroutine(new CancellationToken(cancel)), observer, publishEveryYield, cancel));
                return new Stop(cancel, running);
            });
        }

        public static IObservable<Unit> ToObservable(this IEnumerator coroutine, bool publishEveryYield = false)
        {
            return FromCoroutine(_ => coroutine, publishEveryYield);
        }

        static IEnumerator RunCoroutine(IEnumerator coroutine, IObserver<Unit> observer, bool publishEveryYield, BooleanDisposable cancel)
        {
            while (!cancel.IsDisposed)
            {
                bool moved;
                try
                {
                    moved = coroutine.MoveNext();
                }
                catch (Exception e)
                {
                    cancel.Dispose();
                    observer.OnError(e);
                    yield break;
                }
                if (!moved) break;
                if (publishEveryYield) observer.OnNext(Unit.Default);
                yield return coroutine.Current;
            }
            if (cancel.IsDisposed) yield break;
            cancel.Dispose();
            observer.OnNext(Unit.Default);
            observer.OnCompleted();
        }

        sealed class Stop : IDisposable
        {
            readonly BooleanDisposable cancel_;
            readonly Coroutine running_;

            public Stop(BooleanDisposable cancel, Coroutine running)
            {
                cancel_ = cancel;
                running_ = running;
            }

            public void Dispose()
            {
                if (cancel_.IsDisposed) return;
                cancel_.Dispose();
                MainThreadDispatcher.Post(() => MainThreadDispatcher.Stop(running_));
            }
        }

        /// <summary>
        /// In UniRx the StartAsCoroutine overloads start the work on MainThreadDispatcher
        /// themselves and return a Coroutine. Here they return the Awaiter as a plain IEnumerator
        /// that nothing starts: the caller must yield it or start it. The Awaiter still subscribes
        /// to the source at once, so the stream runs even if the enumerator is never started.
        /// </summary>
        public static IEnumerator StartAsCoroutine<T>(this IObservable<T> source, CancellationToken cancel = default(CancellationToken))
        {
            return new Awaiter<T>(source, null, null, cancel);
        }

        public static IEnumerator StartAsCoroutine<T>(this IObservable<T> source, Action<T> onResult, CancellationToken cancel = default(CancellationToken))
        {
            return new Awaiter<T>(source, onResult, null, cancel);
        }

        public static IEnumerator StartAsCoroutine<T>(this IObservable<T> source, Action<T> onResult, Action<Exception> onError, CancellationToken cancel = default(CancellationToken))
        {
            return new Awaiter<T>(source, onResult, onError, cancel);
        }

        /// A coroutine that waits for the stream to end, then hands its last value to onResult, or its error to onError
        /// (rethrown without one). Subscribes at once; the callbacks run on the coroutine's (main) thread.
        sealed class Awaiter<T> : IEnumerator
        {
            readonly Action<T> onResult_;
            readonly Action<Exception> onError_;
            readonly CancellationToken cancel_;
            readonly IDisposable subscription_;
            readonly object gate_ = new object();
            T value_;
            bool hasValue_;
            Exception error_;
            bool done_;
            bool reported_;

            public Awaiter(IObservable<T> source, Action<T> onResult, Action<Exception> onError, CancellationToken cancel)
            {
                onResult_ = onResult;
                onError_ = onError;
                cancel_ = cancel;
                subscription_ = source.Subscribe(
                    v => { lock (gate_) { value_ = v; hasValue_ = true; } },
                    e => { lock (gate_) { error_ = e; done_ = true; } },
                    () => { lock (gate_) done_ = true; });
            }

            public object Current { get { return null; } }

            public bool MoveNext()
            {
                if (reported_) return false;
                if (cancel_.IsCancellationRequested)
                {
                    reported_ = true;
                    subscription_.Dispose();
                    return false;
                }
                lock (gate_) if (!done_) return true;
                reported_ = true;
                if (error_ != null)
                {
                    if (onError_ == null) ExceptionDispatchInfo.Capture(error_).Throw();
                    onError_(error_);
                }
                else if (hasValue_ && onResult_ != null) onResult_(value_);
                return false;
            }

            public void Reset() { throw new NotSupportedException(); }
        }

        // frame streams
        static IObservable<Unit> Frames(FrameCountType frameCountType)
        {
            var frames = frameCountType == FrameCountType.FixedUpdate ? MainThreadDispatcher.fixedUpdate_
                : frameCountType == FrameCountType.EndOfFrame ? MainThreadDispatcher.endOfFrame_ : MainThreadDispatcher.update_;
            return RxObservable.Defer(() => { MainThreadDispatcher.Ensure(); return frames; });
        }

        static IObservable<long> CountFrames(FrameCountType frameCountType)
        {
            return RxObservable.Defer(() => { long count = 0; return Frames(frameCountType).Select(_ => count++); });
        }

        public static IObservable<long> EveryUpdate() { return CountFrames(FrameCountType.Update); }
        public static IObservable<long> EveryFixedUpdate() { return CountFrames(FrameCountType.FixedUpdate); }
        public static IObservable<long> EveryEndOfFrame() { return CountFrames(FrameCountType.EndOfFrame); }

        public static IObservable<Unit> NextFrame(FrameCountType frameCountType = FrameCountType.Update)
        {
            return Frames(frameCountType).Take(1);
        }

        /// <summary>Emits 0 in the dueTimeFrameCount-th frame after subscribing, then completes.</summary>
        public static IObservable<long> TimerFrame(int dueTimeFrameCount, FrameCountType frameCountType = FrameCountType.Update)
        {
            return Frames(frameCountType).Skip(Math.Max(0, dueTimeFrameCount - 1)).Take(1).Select(_ => 0L);
        }

        /// <summary>Hands each notification on in the dispatcher's next Update, whatever thread it came on.</summary>
        public static IObservable<T> ObserveOnMainThread<T>(this IObservable<T> source)
        {
            return RxObservable.Create<T>(observer =>
            {
                MainThreadDispatcher.Ensure();
                var cancel = new BooleanDisposable();
                var subscription = source.Subscribe(
                    v => MainThreadDispatcher.Post(() => { if (!cancel.IsDisposed) observer.OnNext(v); }),
                    e => MainThreadDispatcher.Post(() => { if (!cancel.IsDisposed) observer.OnError(e); }),
                    () => MainThreadDispatcher.Post(() => { if (!cancel.IsDisposed) observer.OnCompleted(); }));
                return Rx::System.Reactive.Disposables.Disposable.Create(() => { cancel.Dispose(); subscription.Dispose(); });
            });
        }
    }
}
