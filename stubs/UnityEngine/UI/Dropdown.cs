// Stand-in for UnityEngine.UI.Dropdown: its options and the index of the one selected.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        List<OptionData> options_ = new List<OptionData>();
        int value_;

        public List<OptionData> options
        {
            get { return options_; }
            // Reassigning options clamps the value again and can raise onValueChanged; Unity only
            // refreshes the shown caption.
            set { options_ = value; Set(value_); }
        }

        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        public int value
        {
            get { return value_; }
            set { Set(value); }
        }

        void Set(int input)
        {
            int newValue = Mathf.Clamp(input, 0, options_.Count - 1);
            if (value_ == newValue) return;
            value_ = newValue;
            onValueChanged.Invoke(newValue);
        }
    }
}
