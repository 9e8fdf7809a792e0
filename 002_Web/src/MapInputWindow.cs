/*
 * Modal input popup for text or numbers, driven by coroutines. Show fills in the prompt, clears
 * the field, plays the In animation unless layer 0 is already in the Show state, and waits until
 * IsFinished is set by the OK button or by a hide call. It then passes the field to the caller's
 * callback and deactivates the panel. The second overload also hands length limits and optional
 * prohibited-word checking to the word checker, which decides whether the OK button can be
 * clicked. Start has to run before Show, because it creates the checker and wires up the button.
 */
using System;
using System.Collections;
using UnityEngine;
using TMPro;

public class MapInputWindow : MonoBehaviour
{
    public enum Type
    {
        Number,
        Text
    }

    private ProhibitedWordChecker wordCheck_;
    private CachedComponentFinder<TextMeshProUGUI> cachedText_ = new CachedComponentFinder<TextMeshProUGUI>("PosInputWindow/InputWindow/TextMessageWindow");
    private CachedComponentFinder<Animator> cachedAnimator_ = new CachedComponentFinder<Animator>("PosInputWindow/InputWindow");
    private CachedComponentFinder<TMP_InputField> cachedInputField_ = new CachedComponentFinder<TMP_InputField>("PosInputWindow/InputWindow/InputField");
    private CachedComponentFinder<UnityEngine.UI.Button> cachedButton_ = new CachedComponentFinder<UnityEngine.UI.Button>("PosInputWindow/InputWindow/BtnOk");

    private TextMeshProUGUI CachedText { get { return cachedText_.GetComponent(transform); } }
    private Animator CachedAnimator { get { return cachedAnimator_.GetComponent(transform); } }
    private TMP_InputField CachedInputField { get { return cachedInputField_.GetComponent(transform); } }
    private UnityEngine.UI.Button CachedButton { get { return cachedButton_.GetComponent(transform); } }


    /// <summary>
    /// Completion flag that both Show overloads poll; Finish and WaitForHide set it, and each Show
    /// resets it.
    /// </summary>
    private bool IsFinished { get;  set; }

    private void Start()
    {
        CachedButton.onClick.AddListener(Finish);
        CachedAnimator.gameObject.SetActive(false);
        wordCheck_ = new ProhibitedWordChecker();
    }

    //文字数制限なし
    public IEnumerator Show(string message, Type type, Action<TMP_InputField> onInput)
    {
        // Removes input field listeners left from an earlier showing before the checker is
        // initialized again.
        RemoveAllListener();

        IsFinished = false;

        CachedText.text = message;
        CachedInputField.text = string.Empty;
        CachedInputField.contentType = type == Type.Number ? TMP_InputField.ContentType.IntegerNumber : TMP_InputField.ContentType.Standard;

        wordCheck_.Initialize(CachedInputField, false);

        CachedAnimator.gameObject.SetActive(true);
        if (!CachedAnimator.IsState("Show", 0))
        {
            yield return CachedAnimator.PlayUpdate("In");
        }

        yield return new WaitUntil(() => IsFinished);

        CachedAnimator.SetTrigger("Out");
        // onInput receives the field after Out is triggered but before the panel is deactivated,
        // so it can still read the entered text.
        onInput(CachedInputField);
        CachedAnimator.gameObject.SetActive(false);

        // The checker is terminated only after the callback, so it stays attached while onInput
        // reads the field.
        wordCheck_.Terminate();
    }

   public void Hide()
    {
        StartCoroutine(WaitForHide());
    }

    public IEnumerator WaitForHide()
    {
        IsFinished = true;

        // Out is played only when the panel is active and in the Show state; otherwise only the
        // flag is set, which lets a waiting Show finish on its own.
        if (CachedAnimator.gameObject.activeSelf && CachedAnimator.IsState("Show", 0))
        {
            yield return StartCoroutine(OnHide());
        }
    }

    private IEnumerator OnHide()
    {
        yield return CachedAnimator.PlayUpdate("Out");
        CachedAnimator.gameObject.SetActive(false);
    }

    //文字数制限あり
    public IEnumerator Show(string message, Type type, Action<TMP_InputField> onInput, int characterLimitMin, int characterLimitMax , bool checkProhibitedWord = false )
    {
        RemoveAllListener();

        IsFinished = false;

        CachedText.text = message;
        CachedInputField.text = string.Empty;
        CachedInputField.contentType = type == Type.Number ? TMP_InputField.ContentType.IntegerNumber : TMP_InputField.ContentType.Standard;

        wordCheck_.Initialize(CachedInputField,checkProhibitedWord);

        // Passes the button and the minimum and maximum length to the checker, so it can decide
        // whether the button is clickable for the current text.
        wordCheck_.SetButtonInteractable(CachedButton, characterLimitMin, characterLimitMax);

        // 一度初回のみ判定を行う
        wordCheck_.CheckButtonInteractable();

        CachedAnimator.gameObject.SetActive(true);
        if ( !CachedAnimator.IsState( "Show" , 0 ) )
        {
            yield return CachedAnimator.PlayUpdate("In");
        }

        yield return new WaitUntil(() => IsFinished);

        CachedAnimator.SetTrigger("Out");
        onInput(CachedInputField);
        CachedAnimator.gameObject.SetActive(false);
        wordCheck_.Terminate();
    }


    private void RemoveAllListener()
    {
        CachedInputField.onValueChanged.RemoveAllListeners();
        CachedInputField.onEndEdit.RemoveAllListeners();
    }

    private void Finish()
    {
        IsFinished = true;
    }
}
