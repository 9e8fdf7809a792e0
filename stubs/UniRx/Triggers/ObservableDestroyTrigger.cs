// Stand-in for UniRx.Triggers.ObservableDestroyTrigger: disposes what was added to its GameObject when that is destroyed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx.Triggers
{
    public class ObservableDestroyTrigger : MonoBehaviour
    {
        readonly List<IDisposable> disposables_ = new List<IDisposable>();
        bool destroyed_;

        public bool IsCalledOnDestroy { get { return destroyed_; } }

        public void AddDisposableOnDestroy(IDisposable disposable)
        {
            if (destroyed_) disposable.Dispose();
            else disposables_.Add(disposable);
        }

        void OnDestroy()
        {
            destroyed_ = true;
            foreach (var disposable in disposables_.ToArray()) disposable.Dispose();
            disposables_.Clear();
        }
    }
}
