// Stand-in for UniRx.Triggers.ObservablePointerDownTrigger: streams the pointer-down events its GameObject receives.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UniRx.Triggers
{
    public class ObservablePointerDownTrigger : MonoBehaviour, IPointerDownHandler
    {
        readonly Subject<PointerEventData> onPointerDown_ = new Subject<PointerEventData>();

        void IPointerDownHandler.OnPointerDown(PointerEventData eventData) { onPointerDown_.OnNext(eventData); }

        void OnDestroy() { onPointerDown_.OnCompleted(); }

        public IObservable<PointerEventData> OnPointerDownAsObservable() { return onPointerDown_; }
    }
}
