// Stand-in for UnityEngine.UI.Toggle: isOn, its group and onValueChanged, as a click or a set value changes it.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();

        bool isOn_;
        ToggleGroup group_;

        public ToggleGroup group
        {
            get { return group_; }
            set {
                if (group_ != null) group_.UnregisterToggle(this);
                group_ = value;
                if (group_ != null && IsActive()) {
                    group_.RegisterToggle(this);
                    if (isOn_) group_.NotifyToggleOn(this);
                }
            }
        }

        public bool isOn
        {
            get { return isOn_; }
            set { Set(value, true); }
        }

        internal void Set(bool value, bool sendCallback)
        {
            if (isOn_ == value) return;
            isOn_ = value;
            if (group_ != null && group_.isActiveAndEnabled && IsActive()) {
                // A group that does not allow all off keeps its last toggle on.
                if (isOn_ || (!group_.AnyTogglesOn() && !group_.allowSwitchOff)) {
                    isOn_ = true;
                    group_.NotifyToggleOn(this, sendCallback);
                }
            }
            if (sendCallback) onValueChanged.Invoke(isOn_);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }

        // A toggle belongs to its group while it is enabled.
        protected override void OnEnable()
        {
            base.OnEnable();
            if (group_ != null) group_.RegisterToggle(this);
        }

        protected override void OnDisable()
        {
            if (group_ != null) group_.UnregisterToggle(this);
            base.OnDisable();
        }
    }
}
