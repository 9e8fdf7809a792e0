// Stand-in for UnityEngine.UI.Slider: a value kept within its range, reporting each change to onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        float value_;
        float minValue_;
        float maxValue_ = 1f;
        bool wholeNumbers_;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float minValue
        {
            get { return minValue_; }
            set { minValue_ = value; Set(value_); }
        }

        public float maxValue
        {
            get { return maxValue_; }
            set { maxValue_ = value; Set(value_); }
        }

        public bool wholeNumbers
        {
            get { return wholeNumbers_; }
            set { wholeNumbers_ = value; Set(value_); }
        }

        public virtual float value
        {
            get { return wholeNumbers_ ? Mathf.Round(value_) : value_; }
            set { Set(value); }
        }

        /// <summary>
        /// Unity's Slider also redraws its fill and handle whenever the value changes, but this
        /// stub only stores the clamped value and calls the listeners.
        /// </summary>
        void Set(float input)
        {
            float newValue = Mathf.Clamp(input, minValue_, maxValue_);
            if (wholeNumbers_) newValue = Mathf.Round(newValue);
            if (value_ == newValue) return;
            value_ = newValue;
            onValueChanged.Invoke(newValue);
        }
    }
}
