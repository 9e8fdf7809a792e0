// Stand-in for UniRx.Observable (factories and operators): hands on to System.Reactive; UniRx's names and forms where they differ
// (First/Last/FirstOrDefault are operators, not blocking calls; Unit is UniRx.Unit; time runs on Scheduler.MainThread).
extern alias Rx;
using System;
using System.Collections.Generic;
using RxObservable = Rx::System.Reactive.Linq.Observable;
using IScheduler = Rx::System.Reactive.Concurrency.IScheduler;

namespace UniRx
{
    public static partial class Observable
    {
        static readonly IObservable<Unit> unit_ = RxObservable.Return(Unit.Default);

        // factories
        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) { return RxObservable.Create(subscribe); }
        public static IObservable<T> Defer<T>(Func<IObservable<T>> observableFactory) { return RxObservable.Defer(observableFactory); }
        public static IObservable<T> Empty<T>() { return RxObservable.Empty<T>(); }
        public static IObservable<T> Return<T>(T value) { return RxObservable.Return(value); }
        public static IObservable<Unit> ReturnUnit() { return unit_; }
        public static IObservable<T> Throw<T>(Exception error) { return RxObservable.Throw<T>(error); }
        public static IObservable<T> Start<T>(Func<T> function) { return RxObservable.Start(function); }
        public static IObservable<Unit> Start(Action action) { return RxObservable.Start(() => { action(); return Unit.Default; }); }
        public static IObservable<long> Timer(TimeSpan dueTime) { return RxObservable.Timer(dueTime, Scheduler.MainThread); }
        public static IObservable<long> Timer(TimeSpan dueTime, TimeSpan period) { return RxObservable.Timer(dueTime, period, Scheduler.MainThread); }
        public static IObservable<long> Interval(TimeSpan period) { return RxObservable.Interval(period, Scheduler.MainThread); }
        public static IObservable<long> Interval(TimeSpan period, IScheduler scheduler) { return RxObservable.Interval(period, scheduler); }

        // combining
        public static IObservable<T> Merge<T>(IEnumerable<IObservable<T>> sources) { return RxObservable.Merge(sources); }
        public static IObservable<T> Merge<T>(this IObservable<T> first, params IObservable<T>[] seconds) { return RxObservable.Merge(first, RxObservable.Merge(seconds)); }
        public static IObservable<T> Concat<T>(this IEnumerable<IObservable<T>> sources) { return RxObservable.Concat(sources); }
        public static IObservable<T> Concat<T>(this IObservable<IObservable<T>> sources) { return RxObservable.Concat(sources); }
        public static IObservable<T> Concat<T>(this IObservable<T> first, params IObservable<T>[] seconds) { return RxObservable.Concat(first, RxObservable.Concat(seconds)); }
        /// <summary>One array of each source's last value, once all have completed.</summary>
        public static IObservable<T[]> WhenAll<T>(IEnumerable<IObservable<T>> sources)
        {
            // LastAsync ends with an InvalidOperationException when its source completes with no
            // value. So here one such source ends the whole stream with that error, where UniRx's
            // WhenAll leaves default(T) in that source's slot of the array.
            var lasts = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(sources, s => RxObservable.LastAsync(s)));
            if (lasts.Length == 0) return RxObservable.Return(new T[0]);
            return RxObservable.Select(RxObservable.Zip(lasts), list => System.Linq.Enumerable.ToArray(list));
        }
        public static IObservable<TResult> Zip<TLeft, TRight, TResult>(this IObservable<TLeft> left, IObservable<TRight> right, Func<TLeft, TRight, TResult> selector) { return RxObservable.Zip(left, right, selector); }
        public static IObservable<T> StartWith<T>(this IObservable<T> source, params T[] values) { return RxObservable.StartWith(source, values); }
        public static IObservable<T> StartWith<T>(this IObservable<T> source, Func<T> valueFactory) { return RxObservable.Defer(() => RxObservable.StartWith(source, valueFactory())); }

        // projection and filtering
        public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector) { return RxObservable.Select(source, selector); }
        public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, int, TR> selector) { return RxObservable.Select(source, selector); }
        public static IObservable<TR> SelectMany<T, TR>(this IObservable<T> source, Func<T, IObservable<TR>> selector) { return RxObservable.SelectMany(source, selector); }
        public static IObservable<TR> SelectMany<T, TR>(this IObservable<T> source, IObservable<TR> other) { return RxObservable.SelectMany(source, other); }
        public static IObservable<TR> SelectMany<T, TR>(this IObservable<T> source, Func<T, IEnumerable<TR>> selector) { return RxObservable.SelectMany(source, selector); }
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) { return RxObservable.Where(source, predicate); }
        public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source) { return RxObservable.DistinctUntilChanged(source); }
        public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source, IEqualityComparer<T> comparer) { return RxObservable.DistinctUntilChanged(source, comparer); }
        public static IObservable<T> DistinctUntilChanged<T, TKey>(this IObservable<T> source, Func<T, TKey> keySelector) { return RxObservable.DistinctUntilChanged(source, keySelector); }
        public static IObservable<T> Take<T>(this IObservable<T> source, int count) { return RxObservable.Take(source, count); }
        public static IObservable<T> TakeWhile<T>(this IObservable<T> source, Func<T, bool> predicate) { return RxObservable.TakeWhile(source, predicate); }
        public static IObservable<T> Skip<T>(this IObservable<T> source, int count) { return RxObservable.Skip(source, count); }
        public static IObservable<T> SkipWhile<T>(this IObservable<T> source, Func<T, bool> predicate) { return RxObservable.SkipWhile(source, predicate); }
        public static IObservable<T> First<T>(this IObservable<T> source) { return RxObservable.FirstAsync(source); }
        public static IObservable<T> FirstOrDefault<T>(this IObservable<T> source) { return RxObservable.FirstOrDefaultAsync(source); }
        public static IObservable<T> Last<T>(this IObservable<T> source) { return RxObservable.LastAsync(source); }
        public static IObservable<T> IgnoreElements<T>(this IObservable<T> source) { return RxObservable.IgnoreElements(source); }
        public static IObservable<Unit> AsUnitObservable<T>(this IObservable<T> source) { return RxObservable.Select(source, _ => Unit.Default); }
        public static IObservable<T> AsObservable<T>(this IObservable<T> source) { return RxObservable.AsObservable(source); }

        // aggregation and time
        public static IObservable<T> Scan<T>(this IObservable<T> source, Func<T, T, T> accumulator) { return RxObservable.Scan(source, accumulator); }
        public static IObservable<IList<T>> Buffer<T>(this IObservable<T> source, int count, int skip) { return RxObservable.Buffer(source, count, skip); }
        public static IObservable<IList<T>> Buffer<T, TWindow>(this IObservable<T> source, IObservable<TWindow> windowBoundaries) { return RxObservable.Buffer(source, windowBoundaries); }
        public static IObservable<T> Throttle<T>(this IObservable<T> source, TimeSpan dueTime) { return RxObservable.Throttle(source, dueTime, Scheduler.MainThread); }

        /// <summary>Passes an item, then drops the items that follow within dueTime of it (on Scheduler.MainThread).</summary>
        public static IObservable<T> ThrottleFirst<T>(this IObservable<T> source, TimeSpan dueTime)
        {
            return RxObservable.Defer(() =>
            {
                var open = DateTimeOffset.MinValue;
                return RxObservable.Where(source, _ =>
                {
                    var now = Scheduler.MainThread.Now;
                    if (now < open) return false;
                    open = now + dueTime;
                    return true;
                });
            });
        }

        public static IObservable<T> Timeout<T>(this IObservable<T> source, TimeSpan dueTime) { return RxObservable.Timeout(source, dueTime, Scheduler.MainThread); }
        /// <summary>
        /// This gives System.Reactive's TimeInterval&lt;T&gt; and not UniRx's own struct of that
        /// name. Both carry Value and Interval, so only code that names the type sees the
        /// difference.
        /// </summary>
        public static IObservable<Rx::System.Reactive.TimeInterval<T>> TimeInterval<T>(this IObservable<T> source) { return RxObservable.TimeInterval(source, Scheduler.MainThread); }

        // side effects and errors
        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext) { return RxObservable.Do(source, onNext); }
        public static IObservable<T> DoOnError<T>(this IObservable<T> source, Action<Exception> onError) { return RxObservable.Do(source, _ => { }, onError); }
        public static IObservable<T> DoOnCompleted<T>(this IObservable<T> source, Action onCompleted) { return RxObservable.Do(source, _ => { }, onCompleted); }
        public static IObservable<T> Finally<T>(this IObservable<T> source, Action finallyAction) { return RxObservable.Finally(source, finallyAction); }
        public static IObservable<T> Catch<T, TException>(this IObservable<T> source, Func<TException, IObservable<T>> errorHandler) where TException : Exception { return RxObservable.Catch(source, errorHandler); }
        public static IObservable<T> Retry<T>(this IObservable<T> source) { return RxObservable.Retry(source); }
        public static IObservable<T> Retry<T>(this IObservable<T> source, int retryCount) { return RxObservable.Retry(source, retryCount); }

        /// <summary>On a TException, calls onError and subscribes again; an exception thrown by onError ends the stream.</summary>
        public static IObservable<T> OnErrorRetry<T, TException>(this IObservable<T> source, Action<TException> onError) where TException : Exception
        {
            return RxObservable.Catch(source, (TException e) => { onError(e); return source.OnErrorRetry(onError); });
        }

        /// <summary>The same, subscribing again at most retryCount times; then the TException ends the stream.</summary>
        public static IObservable<T> OnErrorRetry<T, TException>(this IObservable<T> source, Action<TException> onError, int retryCount) where TException : Exception
        {
            // Counted this way, retryCount 2 means three subscriptions in all: the first one and
            // then two retries, with the third error ending the stream. UniRx counts the first
            // subscription against retryCount, so the same call there subscribes only twice, and
            // the second error ends the stream.
            return RxObservable.Catch(source, (TException e) => { onError(e); return retryCount > 0 ? source.OnErrorRetry(onError, retryCount - 1) : RxObservable.Throw<T>(e); });
        }

        // sharing
        public static IConnectableObservable<T> Publish<T>(this IObservable<T> source) { return new Connectable<T>(RxObservable.Publish(source)); }
        public static IConnectableObservable<T> PublishLast<T>(this IObservable<T> source) { return new Connectable<T>(RxObservable.PublishLast(source)); }
        public static IConnectableObservable<T> Replay<T>(this IObservable<T> source) { return new Connectable<T>(RxObservable.Replay(source)); }
        public static IConnectableObservable<T> Multicast<T>(this IObservable<T> source, Rx::System.Reactive.Subjects.ISubject<T> subject) { return new Connectable<T>(RxObservable.Multicast(source, subject)); }
        public static IObservable<T> RefCount<T>(this IConnectableObservable<T> source) { return RxObservable.RefCount(source); }

        sealed class Connectable<T> : IConnectableObservable<T>
        {
            readonly Rx::System.Reactive.Subjects.IConnectableObservable<T> inner_;

            public Connectable(Rx::System.Reactive.Subjects.IConnectableObservable<T> inner) { inner_ = inner; }
            public IDisposable Connect() { return inner_.Connect(); }
            public IDisposable Subscribe(IObserver<T> observer) { return inner_.Subscribe(observer); }
        }
    }
}
