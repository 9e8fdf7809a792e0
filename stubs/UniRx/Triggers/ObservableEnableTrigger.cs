// Stand-in for UniRx.Triggers.ObservableEnableTrigger: streams its GameObject's OnEnable; completes when destroyed.
using System;
using UnityEngine;

namespace UniRx.Triggers
{
    public class ObservableEnableTrigger : MonoBehaviour
    {
        readonly Subject<Unit> onEnable_ = new Subject<Unit>();

        void OnEnable() { onEnable_.OnNext(Unit.Default); }

        void OnDestroy() { onEnable_.OnCompleted(); }

        public IObservable<Unit> OnEnableAsObservable() { return onEnable_; }
    }
}
