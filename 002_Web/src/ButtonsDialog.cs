/*
 * Dialog whose registered buttons each report their index through a click event and then close the
 * dialog. AddButton wires each button once and stores it with its child label.
 * LastTapButtonIndexFromOpen is -1 after each open until a registered button is tapped.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ButtonsDialog : AnimatorDialog
{
  public class ClickEvent : UnityEngine.Events.UnityEvent<int>
  {
  }

  public class ButtonSet
  {
    public Button button_;
    public TextMeshProUGUI text_;
    public bool lastInteractable_;
  }

  protected ClickEvent onButtonClicked_ = new ClickEvent();

  public int LastTapButtonIndexFromOpen { get; private set; }

  private System.Collections.Generic.List<ButtonSet> buttonList_
    = new System.Collections.Generic.List<ButtonSet>();

  public virtual int AddButton(Button button)
  {
    if (!button) {
      return -1;
    }

    // 既に登録済みか？
    int listIndex = buttonList_.FindIndex(b => b.button_ == button);

    // Registering the same button again returns its first index and adds no second listener, so
    // one click never fires twice.
    if (listIndex >= 0) {
      return listIndex;
    }

    // The listener below captures this index, so it is taken before the Add. It stays valid
    // because entries are never removed here.
    int buttonIndex = buttonList_.Count;

    button.onClick.AddListener(
      () => {
        LastTapButtonIndexFromOpen = buttonIndex;

        onButtonClicked_.Invoke(buttonIndex);

        Close();
      }
    );

    TextMeshProUGUI text = button.GetComponentInChildren<TextMeshProUGUI>();
    buttonList_.Add( new ButtonSet(){
      button_ = button,
      text_ = text
    });

    return buttonIndex;
  }

  public ButtonSet GetButton(int index)
  {
    return buttonList_[index];
  }

  protected override void OnOpen()
  {
    base.OnOpen();
    LastTapButtonIndexFromOpen = -1;
  }
}
