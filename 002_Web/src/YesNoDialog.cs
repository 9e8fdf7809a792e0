/*
 * Yes/No dialog built on ButtonsDialog: both buttons are registered with AddButton and the index
 * returned for Yes is kept. When the base onButtonClicked_ fires with an index, the listener
 * stores whether it equals the Yes index in LastTapIsYes and raises onClicked_ with that bool.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// YesかNoを選べるDialog
/// </summary>
public class YesNoDialog : ButtonsDialog
{
    [SerializeField]
    UnityEngine.UI.Button yesButton_ = null;
    protected Button YesButton
    {
        get { return yesButton_; }
        set
        {
            // A null value is ignored and keeps the current button; a non-null one is registered
            // again through AddButton.
            if (value != null)
            {
                yesButton_ = value;
                yesButtonIndex_ = AddButton(YesButton);
            }
        }
    }

    [SerializeField]
    Button noButton_ = null;

    protected Button NoButton
    {
        get { return noButton_; }
        set
        {
            if (value != null)
            {
                noButton_ = value;
                AddButton(NoButton);
            }
        }
    }

    /// <summary>
    /// 最後にタップされたボタンがYesならtrue
    /// </summary>
    public bool LastTapIsYes { get; private set; }

    /// <summary>
    /// yesボタンのインデックス
    /// </summary>
    int yesButtonIndex_ = -1;

    public class YesNoClickEvent : UnityEvent<bool> { }

    public YesNoClickEvent onClicked_ = new YesNoClickEvent();

    protected virtual void Awake()
    {
        if (YesButton)
        {
            yesButtonIndex_ = AddButton(YesButton);
        }

        // The No index isn't stored, because every index other than the Yes one counts as No.
        if (NoButton)
        {
            AddButton(NoButton);
        }

        // If no Yes button was registered, yesButtonIndex_ stays -1 and every click reports false.
        onButtonClicked_.AddListener((int index) =>
        {
            //UnityEvent<true/false> を呼ぶ
            LastTapIsYes = (index == yesButtonIndex_);
            onClicked_.Invoke(LastTapIsYes);
        });
    }
}
