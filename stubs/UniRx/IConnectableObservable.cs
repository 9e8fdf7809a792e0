// Stand-in for UniRx.IConnectableObservable<T>: a shared stream that starts on Connect (System.Reactive's contract).
extern alias Rx;
using System;

namespace UniRx
{
    public interface IConnectableObservable<T> : Rx::System.Reactive.Subjects.IConnectableObservable<T>
    {
    }
}
