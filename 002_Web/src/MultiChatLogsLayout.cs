/*
 * Builds and drives the chat dialog UI under a new root object: a full-screen panel, the dialog
 * prefab, an input field with prohibited-word checking, send and close buttons, and a scroll view
 * of balloons. It tracks a None, Open or Close state, and Open and Close change it only when it
 * differs, showing or hiding the panel and firing the dialog animator's triggers. Update runs
 * every frame and shrinks the dialog while the keyboard is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MultiChatLogsLayout
{
    public enum State
    {
        None,
        Open,
        Close
    }

    private GameObject rootObject_;
    private VerticalLayoutGroup layoutGrp_;
    private Scrollbar layoutScr_;
    private MenuPanelObject panel_;
    private RectTransform dialogRoot_;
    private Vector2 dialogSize_;
    private MultiChatKeyboard keyborad_;
    private TMP_InputField inputField_;
    ProhibitedWordChecker wordCheck_;
    private ExButton sendButton_;
    private ExButton closeButton_;
    private Animator animator_;
    private MultiChatLogsLayout.State stateId_;

    public MultiChatLogsLayout(Transform parent)
    {
        rootObject_ = new GameObject("ChatRoot");
        rootObject_.transform.SetParent(parent);
        rootObject_.transform.localPosition = new Vector3(0, 0, 0);
        rootObject_.transform.localScale = new Vector3(1, 1, 1);
        GameObject dialogPrefab = ResourceLoader.Load<GameObject>("UI/Map/Chat/ChatDialog", ResourceLoader.DataFolder.Root);

        // A temporary Tapguard object is made only so its Image colour can be copied onto the
        // panel; it is destroyed right after.
        GameObject ochpObj = new GameObject();
        ochpObj.AddComponent<Tapguard>();
        var Ochp = ochpObj.GetComponent<Image>();

        panel_ = new MenuPanelObject(rootObject_.transform, "ChatPanel"
            , new Vector3(0, 0, 0)
            , new Vector2(Screen.width, Screen.height)
            , new Color(Ochp.color.r, Ochp.color.g, Ochp.color.b, Ochp.color.a));
        // The panel stays hidden until Open.
        panel_.Object.SetActive(false);
        Object.Destroy(ochpObj);

        GameObject dialog = MenuInstantiateObject.Instantiate(rootObject_.transform, dialogPrefab, "ChatDialog");
        dialogRoot_ = dialog.transform as RectTransform;

        // The dialog's original size is the baseline that Update shrinks from and returns to.
        dialogSize_ = dialogRoot_.sizeDelta;

        inputField_ = dialogRoot_.Find("InputField").GetComponent<TMP_InputField>();

        sendButton_ = dialogRoot_.Find("BtnApply").GetComponent<ExButton>();
        closeButton_ = dialogRoot_.Find("BtnClosed").GetComponent<ExButton>();

        wordCheck_ = new ProhibitedWordChecker();
        wordCheck_.Initialize(inputField_, false, OnValueChangedAction);
        wordCheck_.SetButtonInteractable(sendButton_, 1, 999);
        this.InputText = string.Empty;
        // Starting in None lets both the first Open and the first Close take effect.
        stateId_ = State.None;

        animator_ = dialog.GetComponent<Animator>();

        var scr = dialogRoot_.Find("Scroll View").GetComponent<ScrollRect>();
        scr.horizontal = false;

        layoutGrp_ = dialogRoot_.Find("Scroll View/Viewport/Layout").GetComponent<VerticalLayoutGroup>();
        layoutScr_ = dialogRoot_.Find("Scroll View/Scrollbar").GetComponent<Scrollbar>();
        keyborad_ = new MultiChatKeyboard();

        var rt = layoutGrp_.transform as RectTransform;
        // The balloon layout starts with zero height; AddBalloons sets its real height as balloons
        // arrive.
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, 0.0f);
        layoutScr_.value = 0.0f;
    }

    public State StateId
    {
        get { return stateId_; }
    }

    public VerticalLayoutGroup LayoutGroup
    {
        get { return layoutGrp_; }
    }

    public Scrollbar LayoutScroll
    {
        get { return layoutScr_; }
    }

    public string InputText
    {
        get { return inputField_.text; }
        set { SetInputText(value); }
    }

    public ExButton SendButton
    {
        get { return sendButton_; }
    }

    public ExButton CloseButton
    {
        get { return closeButton_; }
    }

    public void Update()
    {
        if (keyborad_.IsShow())
        {
            Rect area = keyborad_.Area();
            // Scales the dialog by the uncovered fraction of the screen: an 800-pixel keyboard on
            // a 2000-pixel screen gives 0.6, so a 1000-high dialog becomes 600 and its centre
            // moves up by 200, half the lost height.
            float baseY = 1.0f - (area.height / (float)Screen.height);
            float height = (dialogSize_.y * baseY);
            dialogRoot_.localPosition = new Vector3(0, (dialogSize_.y - height) * 0.5f, 0);
            dialogRoot_.sizeDelta = new Vector2(dialogSize_.x, height);
        }
        else
        {
            dialogRoot_.localPosition = new Vector3(0, 0, 0);
            dialogRoot_.sizeDelta = dialogSize_;
        }
    }

    public bool Open()
    {
        // A repeated Open returns false without firing the animation trigger again; Close below
        // works the same way.
        if (stateId_ == State.Open) { return false; }
        stateId_ = State.Open;
        panel_.Object.SetActive(true);
        animator_.SetTrigger("In");
        return true;
    }

    public bool Close()
    {
        if (stateId_ == State.Close) { return false; }
        stateId_ = State.Close;
        panel_.Object.SetActive(false);
        animator_.SetTrigger("Out");
        return true;
    }

    public void DestroyObject()
    {
        // Clearing the reference makes repeated calls do nothing.
        if (rootObject_ != null)
        {
            Object.Destroy(rootObject_);
            rootObject_ = null;
        }
    }

    public void SetInputText(string input)
    {
        if (inputField_ == null) { return; }
        inputField_.text = input;
    }

    void OnValueChangedAction(string input)
    {
        if (inputField_ == null) { return; }
        // Called on each change of the text, so the caret moves to the end every time.
        inputField_.MoveTextEnd(false);

    }
}
