/*
 * A dialog with one button: the OK button, set in the inspector or through Setup, is registered
 * with the base dialog, and every base click raises the argument-less onClicked_ event.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class OKDialog : ButtonsDialog {
    [SerializeField]
    private Button button_ = null;

    public OneClickEvent onClicked_ = new OneClickEvent();

    public class OneClickEvent : UnityEvent { }

    protected virtual Button OkButton {
        get { return button_; }
        set {
            // A null value is ignored and the current button is kept.
            if (value != null) {
                button_ = value;
                AddButton(button_);
            }
        }
    }

    protected virtual void Start() {
        if (OkButton) {
            AddButton(OkButton);
        }
        onButtonClicked_.AddListener(_ => {
            onClicked_.Invoke();
        });
    }

    public virtual void Setup(Animator dialogAnimator, Button okButton, Tapguard tapguard) {
        CachedAnimator = dialogAnimator;
        OkButton = okButton;
        CachedTapguard = tapguard;
    }
}
