// Stand-in for UnityEngine.UI.Button: a click invokes onClick while the button is active and interactable.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        ButtonClickedEvent onClick_ = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return onClick_; }
            set { onClick_ = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            onClick_.Invoke();
        }
    }
}
