// Stand-in for UniRx.ReactiveProperty<T>: a value that emits itself on subscribe and on each change (System.Reactive's BehaviorSubject).
extern alias Rx;
using System;
using System.Collections.Generic;

namespace UniRx
{
    public class ReactiveProperty<T> : IObservable<T>, IDisposable
    {
        readonly Rx::System.Reactive.Subjects.BehaviorSubject<T> subject_;

        public ReactiveProperty() : this(default(T)) { }

        public ReactiveProperty(T initialValue)
        {
            subject_ = new Rx::System.Reactive.Subjects.BehaviorSubject<T>(initialValue);
        }

        public T Value
        {
            get { return subject_.Value; }
            set
            {
                if (!EqualityComparer<T>.Default.Equals(subject_.Value, value)) subject_.OnNext(value);
            }
        }

        public IDisposable Subscribe(IObserver<T> observer) { return subject_.Subscribe(observer); }

        public void Dispose() { subject_.OnCompleted(); }
    }
}
