// Stand-in for UniRx.Scheduler: the main-thread schedulers, running due work in MainThreadDispatcher.Update on the
// stand-in clock (Time.time, or Time.unscaledTime when ignoring the time scale).
extern alias Rx;
using System;
using System.Collections.Generic;
using UnityEngine;
using IScheduler = Rx::System.Reactive.Concurrency.IScheduler;

namespace UniRx
{
    public static class Scheduler
    {
        static readonly MainThreadScheduler mainThread_ = new MainThreadScheduler(() => Time.time);
        static readonly MainThreadScheduler mainThreadIgnoreTimeScale_ = new MainThreadScheduler(() => Time.unscaledTime);

        public static IScheduler MainThread { get { return mainThread_; } }
        public static IScheduler MainThreadIgnoreTimeScale { get { return mainThreadIgnoreTimeScale_; } }

        /// Runs the work that is due (MainThreadDispatcher.Update).
        internal static void Pump()
        {
            mainThread_.Pump();
            mainThreadIgnoreTimeScale_.Pump();
        }

        sealed class MainThreadScheduler : IScheduler
        {
            readonly Func<float> clock_;
            readonly List<Work> due_ = new List<Work>();

            public MainThreadScheduler(Func<float> clock) { clock_ = clock; }

            /// <summary>
            /// Game seconds counted from the Unix epoch, unlike UniRx, whose main-thread scheduler
            /// reports the wall clock.
            /// </summary>
            public DateTimeOffset Now { get { return DateTimeOffset.UnixEpoch.AddSeconds(clock_()); } }

            public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action)
            {
                return Schedule(state, TimeSpan.Zero, action);
            }

            public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action)
            {
                return Schedule(state, dueTime - Now, action);
            }

            public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
            {
                var work = new Work(clock_() + (float)dueTime.TotalSeconds, () => action(this, state));
                lock (due_) due_.Add(work);
                MainThreadDispatcher.Ensure();
                return work;
            }

            internal void Pump()
            {
                var now = clock_();
                Work[] ready;
                lock (due_)
                {
                    ready = due_.FindAll(w => w.dueTime_ <= now).ToArray();
                    due_.RemoveAll(w => w.dueTime_ <= now);
                }
                foreach (var work in ready) MainThreadDispatcher.Execute(work.Run);
            }
        }

        /// Work due at a time on the scheduler's clock; disposing it cancels it, or what it started.
        sealed class Work : IDisposable
        {
            internal readonly float dueTime_;
            readonly Func<IDisposable> action_;
            IDisposable started_;
            bool disposed_;

            public Work(float dueTime, Func<IDisposable> action)
            {
                dueTime_ = dueTime;
                action_ = action;
            }

            public void Run()
            {
                if (!disposed_) started_ = action_();
            }

            public void Dispose()
            {
                disposed_ = true;
                if (started_ != null) started_.Dispose();
            }
        }
    }
}
