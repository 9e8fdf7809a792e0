/*
 * Registers the inspector-assigned buttons with the base dialog in Start and passes each base
 * click callback's argument to the serialized onClicked_ event.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiButtonDialog : ButtonsDialog {
    [SerializeField]
    private Button[] buttons_ = null;

    [SerializeField]
    private ClickEvent onClicked_;

    protected virtual void Start() {
        if (buttons_ == null) {
            return;
        }

        foreach (var elem in buttons_) {
            AddButton(elem);
        }

        onButtonClicked_.AddListener(i => {
            onClicked_.Invoke(i);
        });
    }
}
