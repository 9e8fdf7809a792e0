// Stand-in for UniRx.UnityUIComponentExtensions: uGUI events as streams; value streams start with the current value.
using System;
using UnityEngine.UI;

namespace UniRx
{
    public static class UnityUIComponentExtensions
    {
        public static IObservable<Unit> OnClickAsObservable(this Button button)
        {
            return button.onClick.AsObservable();
        }

        public static IObservable<bool> OnValueChangedAsObservable(this Toggle toggle)
        {
            return Observable.Defer(() => toggle.onValueChanged.AsObservable().StartWith(toggle.isOn));
        }

        public static IObservable<string> OnValueChangedAsObservable(this InputField inputField)
        {
            return Observable.Defer(() => inputField.onValueChanged.AsObservable().StartWith(inputField.text));
        }

        public static IObservable<string> OnEndEditAsObservable(this InputField inputField)
        {
            return inputField.onEndEdit.AsObservable();
        }
    }
}
