/*
 * Attaches to a TMP input field to control what can be typed and, if a button is set, when that
 * button can be pressed. As each character is typed, any character missing from the field's font
 * is replaced with '*'. Any text change disables the button and calls the optional extra action.
 * When editing ends, the text is cleared if it contains prohibited words (when checking is
 * enabled), and the button is then re-evaluated on length and validity.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ProhibitedWordChecker
{
    private TMP_InputField	inputField_;            //  自分で使っている入力欄。
    private Button          button_;                //  入力欄により、これを制御するボタンがあれば指定する。

    /// <summary>
    /// Defaults are 1 and 10 characters until SetButtonInteractable sets other limits.
    /// </summary>
    private int			    characterLimitMin_;		//  最少文字数。これよりも少ない文字しか入力されていなければ、Buttonを押せないようにする。
    private int			    characterLimitMax_;     //  最大文字数。これよりも多い文字が入力されていれば、Buttonを押せないようにする。
    private bool            isCheckProhibitedWord_; //  禁止用語、使用不可文字かどうかをチェックするかどうか。

    private Action<string>  onValueChangeAction_;   //  ValueChangeあわせて行いたい処理。

    //
    //  コンストラクタ
    //
    public ProhibitedWordChecker()
    {
        inputField_     = null;
        button_         = null;

        characterLimitMin_      = 1;
        characterLimitMax_      = 10;
        isCheckProhibitedWord_  = false;

        onValueChangeAction_    = null;
    }

    //
    //  初期化
    //  @param  [in]    inputField          チェッカーが使用するInputField。
    //  @param  [in]    isCheckProhibitedWord   禁止用語、使用不可文字かどうかをチェックするかどうか。
    //
    public void Initialize(TMP_InputField inputField, bool isCheckProhibitedWord, Action<string> onValueChangeAction = null)
    {
        // Detaches from any earlier field first, so re-initializing never leaves callbacks on the
        // old field.
        Terminate();

        inputField_	                = inputField;
        // Clears the button, so SetButtonInteractable must be called after Initialize, not before.
        button_		                = null;

        inputField_.onValueChanged.AddListener(OnValueChangedCallback);
        inputField_.onEndEdit.AddListener(OnEndEditCallback);
        inputField_.onValidateInput += OnValidateInputCallback;

        isCheckProhibitedWord_      = isCheckProhibitedWord;

        onValueChangeAction_        = onValueChangeAction;
    }

    //
    //  終了処理
    //
    public void Terminate()
    {
        // Does nothing if Initialize was never called or Terminate has already run.
        if (inputField_ == null)
        {
            return;
        }

        inputField_.onValueChanged.RemoveListener(OnValueChangedCallback);
        inputField_.onEndEdit.RemoveListener(OnEndEditCallback);
        inputField_.onValidateInput -= OnValidateInputCallback;

        inputField_				    = null;
    }

    //
    //  ボタンの制御方法を設定する。
    //  ボタンに設定した場合、文字数が一定以下または一定以上、使用不可文字が含まれている場合は、それを実行できないようにする。
    //  @param  [in]    button                  ボタン
    //  @param  [in]    characterLimitMin       最少文字数
    //  @param  [in]    characterLimitMax       最多文字数
    //
    public void SetButtonInteractable(Button button, int characterLimitMin, int characterLimitMax)
    {
        button_ = button;
        characterLimitMin_ = characterLimitMin;
        characterLimitMax_ = characterLimitMax;
    }

    //
    //  Buttonの反映状態を確認する。
    //
    public void CheckButtonInteractable()
    {
        if (button_ == null)
        {
            return;
        }

        // Length counts UTF-16 code units. With limits 1 and 10, "abc" (3) passes, while an empty
        // string (0) or an 11-character name fails.
        bool isCharacterLimitOk = inputField_.text.Length >= characterLimitMin_ && inputField_.text.Length <= characterLimitMax_;
        button_.interactable = isCharacterLimitOk && IsValidWord();
    }

    //
    //  入力文字の状態が変化したときに呼ばれるコールバック。
    //
    private void OnValueChangedCallback(string input)
    {
        if (button_ != null)
        {
            // The button stays disabled while typing, until OnEndEditCallback re-checks it.
            button_.interactable = false;
        }

        if (onValueChangeAction_ != null)
        {
            onValueChangeAction_(input);
        }
    }

    //
    //  入力中にバリデートを行うコールバック。
    //  入力中の文字は使用できないかどうかをチェックする。
    //  @param  [in]    input           入力済の文字
    //  @param  [in]    charIndex       入力文字のインデックス
    //  @param  [in]    addedChar       入力された文字
    //  @retval 置還後の文字
    //
    private char OnValidateInputCallback(string input, int charIndex, char addedChar)
    {
        var result = addedChar;

        TMP_FontAsset fontAsset = inputField_.fontAsset;
        // The input field calls this for each typed character; a character with no glyph in the
        // font is replaced with '*'.
        if (!fontAsset.HasCharacter(result))
        {
            result = '*';
        }

        return result;
    }

    //
    //  入力終了後にバリデートを行うコールバック。
    //  入力された文字列に使用できない文字が含まれているかどうかをチェックする。
    //
    private void OnEndEditCallback(string input)
    {
        if (IsInvalidWord(input))
        {
            // The whole text is cleared, so the check below sees an empty string and, with a
            // minimum of 1 or more, disables the button.
            inputField_.text = string.Empty;
        }

        CheckButtonInteractable();
    }

    //
    //  使用できない文字列が含まれていないかどうか、
    //  使用できない文字しか含まれていないかどうかを判定する。
    //  @retval true    入力中の文字列には使用できない文字列が含まれていない
    //  @retval false   入力中の文字列には使用できない文字または文字列が含まれている。
    //
    public bool IsValidWord()
    {
        // Prohibited words are checked first; then every character of the text must exist in the
        // field's font.
        if (IsInvalidWord(inputField_.text))
        {
            return false;
        }

        TMP_FontAsset fontAsset = inputField_.fontAsset;
        return fontAsset.HasCharacters(inputField_.text);
    }

    //
    //  使用できない文字列が含まれていないかどうかを判定する。
    //  @param  [in]    input   チェックしたい文字列。
    //  @retval true    使用できない文字列が含まれている。
    //  @retval false   使用できない文字列が含まれていない
    //
    private bool IsInvalidWord(string input)
    {
        // With checking off, no text counts as prohibited, so only the font check in IsValidWord
        // applies.
        if (!isCheckProhibitedWord_)
        {
            return false;
        }

        return ProhibitedWordMasterDataBundle.HasProhibitedWords(input);
    }
}
