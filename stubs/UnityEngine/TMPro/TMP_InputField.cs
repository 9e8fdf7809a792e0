// Stand-in for TMPro.TMP_InputField: text set by code, reported to onValueChanged; no keyboard input.
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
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

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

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

        public int characterLimit { get; set; }

        public TMP_FontAsset fontAsset;

        public OnValidateInput onValidateInput { get; set; }

        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        public string text
        {
            get { return text_; }
            set {
                string newText = value ?? string.Empty;
                if (text_ == newText) return;
                text_ = newText;
                onValueChanged.Invoke(text_);
            }
        }

        // No caret is shown.
        public void MoveTextEnd(bool shift)
        {
        }
    }
}
