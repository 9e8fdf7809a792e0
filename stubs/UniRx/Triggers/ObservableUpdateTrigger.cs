// Stand-in for UniRx.Triggers.ObservableUpdateTrigger: streams its GameObject's Update; completes when destroyed.
using System;
using UnityEngine;

namespace UniRx.Triggers
{
    public class ObservableUpdateTrigger : MonoBehaviour
    {
        readonly Subject<Unit> update_ = new Subject<Unit>();

        void Update() { update_.OnNext(Unit.Default); }

        void OnDestroy() { update_.OnCompleted(); }

        public IObservable<Unit> UpdateAsObservable() { return update_; }
    }
}
