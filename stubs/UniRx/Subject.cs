// Stand-in for UniRx.Subject<T>: hands on to System.Reactive's Subject<T>.
extern alias Rx;
using System;

namespace UniRx
{
    public sealed class Subject<T> : Rx::System.Reactive.Subjects.ISubject<T>, IDisposable
    {
        readonly Rx::System.Reactive.Subjects.Subject<T> inner_ = new Rx::System.Reactive.Subjects.Subject<T>();

        public void OnNext(T value) { inner_.OnNext(value); }
        public void OnError(Exception error) { inner_.OnError(error); }
        public void OnCompleted() { inner_.OnCompleted(); }
        public IDisposable Subscribe(IObserver<T> observer) { return inner_.Subscribe(observer); }
        public void Dispose() { inner_.Dispose(); }
    }
}
