// Stand-in for UniRx.BooleanDisposable: a flag set by Dispose, read by CancellationToken.
extern alias Rx;
using System;

namespace UniRx
{
    public sealed class BooleanDisposable : Rx::System.Reactive.Disposables.ICancelable
    {
        volatile bool isDisposed_;

        public bool IsDisposed { get { return isDisposed_; } }

        public void Dispose() { isDisposed_ = true; }
    }
}
