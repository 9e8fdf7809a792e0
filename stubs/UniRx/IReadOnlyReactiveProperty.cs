// Stand-in for UniRx.IReadOnlyReactiveProperty<T>: a value that streams its changes.
using System;

namespace UniRx
{
    public interface IReadOnlyReactiveProperty<T> : IObservable<T>
    {
        T Value { get; }
    }
}
