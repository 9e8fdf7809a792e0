// Stand-in for UnityEngine.UI.InputField: text set by code, reported to onValueChanged; no keyboard input.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public enum ContentType
        {
            Standard,
            Autocorrected,
            IntegerNumber,
            DecimalNumber,
            Alphanumeric,
            Name,
            EmailAddress,
            Password,
            Pin,
            Custom
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        string text_ = string.Empty;

        public ContentType contentType { get; set; }

        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        public bool isFocused { get; private set; }

        public string text
        {
            get { return text_; }
            set {
                // The text is stored as given, so contentType filters nothing here, whereas Unity
                // drops characters the content type does not allow.
                string newText = value ?? string.Empty;
                if (text_ == newText) return;
                text_ = newText;
                onValueChanged.Invoke(text_);
            }
        }
    }
}
