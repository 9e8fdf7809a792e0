// Stand-in for UniRx.CancellationToken: asks a disposable whether the work it guards was cancelled.
extern alias Rx;
using System;

namespace UniRx
{
    public struct CancellationToken
    {
        readonly Rx::System.Reactive.Disposables.ICancelable source_;

        public CancellationToken(Rx::System.Reactive.Disposables.ICancelable source)
        {
            source_ = source;
        }

        public bool IsCancellationRequested { get { return source_ != null && source_.IsDisposed; } }
    }
}
