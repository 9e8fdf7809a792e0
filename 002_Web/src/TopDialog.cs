using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using starling;

// 画面中央に表示される、メッセージ用ダイアログ.
public class TopDialog : DialogBase
{
    // ダイアログ用のインデックス番号.
    public const int NoIndex    = 0;
    public const int YesIndex   = 1;

    // エラー用のインデックス番号.
    public const int ErrorIndex = -1;

    private CachedComponentFinder<Animator> animator_ = new CachedComponentFinder<Animator>(string.Empty);
    private Animator Animator
    {
        get { return animator_.GetComponent(transform); }
    }

    private CachedComponentFinder<RectTransform> rectTransform_ = new CachedComponentFinder<RectTransform>(string.Empty);
    private RectTransform RectTransform
    {
        get { return rectTransform_.GetComponent(transform); }
    }

    private CachedComponentFinder<RectTransform> contentSpace_    = new CachedComponentFinder<RectTransform>("ContentSpace");
    private CachedComponentFinder<RectTransform> headerSpace_     = new CachedComponentFinder<RectTransform>("HeaderSpace");
    private CachedComponentFinder<RectTransform> footerSpace_     = new CachedComponentFinder<RectTransform>("FooterSpace");
    private CachedComponentFinder<RectTransform> margin_          = new CachedComponentFinder<RectTransform>("Margin");
    private CachedComponentFinder<Transform>     partsTransform_  = new CachedComponentFinder<Transform>("PosDialogCommonPlate");

    private CachedComponentFinder<TextMeshProUGUI> titleText_    = new CachedComponentFinder<TextMeshProUGUI>("TitleName/TextTitle");

    private CachedComponentFinder<TextMeshProUGUI> noText_       = new CachedComponentFinder<TextMeshProUGUI>("BtnSpace/LayoutItem/BtnCancel/Normal/Text");
    private CachedComponentFinder<ExButton>        noButton_     = new CachedComponentFinder<ExButton>("BtnSpace/LayoutItem/BtnCancel");

    private CachedComponentFinder<TextMeshProUGUI> yesText_      = new CachedComponentFinder<TextMeshProUGUI>("BtnSpace/LayoutItem/BtnApply/Normal/Text");
    private CachedComponentFinder<Button>          yesButton_    = new CachedComponentFinder<Button>("BtnSpace/LayoutItem/BtnApply");

    private RectTransform ContentSpace
    {
        get { return contentSpace_.GetComponent(transform); }
    }

    private RectTransform HeaderSpace
    {
        get { return headerSpace_.GetComponent(transform); }
    }

    private RectTransform FooterSpace
    {
        get { return footerSpace_.GetComponent(transform); }
    }

    private RectTransform Margin
    {
        get { return margin_.GetComponent(ContentSpace); }
    }

    private Transform PartsTransform
    {
        get { return partsTransform_.GetComponent(Margin); }
    }

    private TextMeshProUGUI TitleText
    {
        get { return titleText_.GetComponent(HeaderSpace); }
    }

    private TextMeshProUGUI NoText
    {
        get { return noText_.GetComponent(FooterSpace); }
    }

    private ExButton NoButton
    {
        get { return noButton_.GetComponent(FooterSpace); }
    }

    private TextMeshProUGUI YesText
    {
        get { return yesText_.GetComponent(FooterSpace); }
    }

    private Button YesButton
    {
        get { return yesButton_.GetComponent(FooterSpace); }
    }

    // 使用中かどうか.
    public bool IsUse { get; private set; }

    // 現在のセクションによるボタンたちの高さ.
    private float BaseHeight { get; set; }

    // Margin による高さ.
    private float MarginHeight { get; set; }

    struct FixedSizeParam
    {
        public float baseHeight_;
        public float spaceTop_;
        public float spaceBottom_;
        public float marginTop_;
        public float marginBottom_;

        public void Apply(TopDialog dialog)
        {
            dialog.BaseHeight = baseHeight_;
            dialog.ContentSpace.offsetMin = new Vector2(dialog.ContentSpace.offsetMin.x, spaceTop_);
            dialog.ContentSpace.offsetMax = new Vector2(dialog.ContentSpace.offsetMax.x, spaceBottom_);
            dialog.Margin.offsetMin       = new Vector2(dialog.Margin.offsetMin.x, marginTop_);
            dialog.Margin.offsetMax       = new Vector2(dialog.Margin.offsetMax.x, marginBottom_);
        }
    }

    private FixedSizeParam sizeParam_;

    // テキストの表示部.
    private TopDialogMessage DialogMessage { get; set; }

    // 答えを格納するインデックス.
    private int dialogIndex_ = ErrorIndex;

    // 画像表示用.
    private TopDialogPicture DialogPicture { get; set; }

    private void Awake()
    {
        NoButton.onClick.AddListener(() =>  dialogIndex_ = NoIndex);
        YesButton.onClick.AddListener(() => dialogIndex_ = YesIndex);

        NoButton.SetButtonSE(ExButton.SEType.Cancel);

        Animator.updateMode = AnimatorUpdateMode.UnscaledTime;

        BaseHeight = HeaderSpace.rect.height + FooterSpace.rect.height;
        MarginHeight     = Margin.offsetMin.y - Margin.offsetMax.y;
        BaseHeight  += MarginHeight;
        
        sizeParam_ = new FixedSizeParam
        {
            baseHeight_   = BaseHeight,
            spaceTop_     = ContentSpace.offsetMin.y,
            spaceBottom_  = ContentSpace.offsetMax.y,
            marginTop_    = Margin.offsetMin.y,
            marginBottom_ = Margin.offsetMax.y
        };
    }

    public IEnumerator ShowSimple(string message, IEnumerator waitCallback = null) {
        yield return ShowSimple(null, message, waitCallback);
    }


    public IEnumerator ShowSimple(string title, string message, IEnumerator waitCallback = null) {
        IsUse = true;
        yield return null;
  
        CreateMessageObject();
        var offsetHeight = 0.0f;
        offsetHeight += Mathf.Abs(Margin.offsetMin.y);
        offsetHeight += Mathf.Abs(Margin.offsetMax.y);
        
        ContentSpace.offsetMin = new Vector2(ContentSpace.offsetMin.x, 0.0f);
        FooterSpace.gameObject.SetActive(false);

        if(title == null) {
            ContentSpace.offsetMax = new Vector2(ContentSpace.offsetMax.x, 0.0f);
            HeaderSpace.gameObject.SetActive(false);
            BaseHeight = 0.0f;
        }
        else {
            BaseHeight = HeaderSpace.rect.height;
            SetText(title, null, null);
        }
        
        yield return DialogMessage.SetMessage(message);
        SetSizeDelta(DialogMessage.GetWidth(), DialogMessage.GetHeight() + offsetHeight);
        if (waitCallback == null) {
            waitCallback = new WaitUntil(() => {
                var isPush = Input.GetMouseButtonDown(0);
                if (isPush) {
                    AudioManager.PlaySe(Se.SClick);
                }
                return isPush;
            });
        }
        yield return ShowDialog(DialogMessage, waitCallback);
        sizeParam_.Apply(this);
        FooterSpace.gameObject.SetActive(true);
        HeaderSpace.gameObject.SetActive(true);
        IsUse = false;
    }

    // 「OK」選択型のダイアログ表示.
    public IEnumerator ShowOk(string title, string message, string okText = null, Func<bool> stopCondition = null) {
        IsUse = true;
        yield return null;
        
        CreateMessageObject();

        // デフォルト値を設定.
        if(okText == null || okText.Equals(string.Empty)) {
            okText = "OK";
        }
        SetText(title, okText, null);

        yield return DialogMessage.SetMessage(message);
        SetSizeDelta(DialogMessage.GetWidth(), DialogMessage.GetHeight());

        // OK が選択されるまで待つ.
        yield return ShowDialog(DialogMessage, new WaitWhile(() => dialogIndex_ < 0 && !stopCondition.N(p => p())));
        IsUse = false;
    }


    // OK選択型の大きいダイアログ
    public IEnumerator ShowLargeOk(string title, string message,Vector2 sizeDelta, TopDialogMessage.RectParameter rectParam, string okText = null, Func<bool> stopCondition = null)
    {
        IsUse = true;
        yield return null;

        CreateMessageObject();

        // デフォルト値を設定.
        if (okText == null || okText.Equals(string.Empty))
        {
            okText = "OK";
        }
        SetText(title, okText, null);
        SetSizeDelta(sizeDelta);
        yield return DialogMessage.SetMessage(sizeDelta.x, sizeDelta.y, message, rectParam);

        // OK が選択されるまで待つ.
        yield return ShowDialog(DialogMessage, new WaitWhile(() => dialogIndex_ < 0 && !stopCondition.N(p => p())));
        IsUse = false;

    }

    // 「はい」「いいえ」選択型のダイアログ表示.
    public IEnumerator ShowYesNo(string title, string message, Action<int> resultCallback, string yesText = null, string noText = null, Func<bool> stopCondition = null) {
        IsUse = true;
        yield return null;
        
        CreateMessageObject();

        // デフォルト値を設定.
        if(noText == null || noText.Equals(string.Empty)) {
            noText = "No";
        }
        if(yesText == null || yesText.Equals(string.Empty)) {
            yesText = "Yes";
        }

        SetText(title, yesText, noText);

        yield return DialogMessage.SetMessage(message);
        SetSizeDelta(DialogMessage.GetWidth(), DialogMessage.GetHeight());

        // OK or Cancel が選択されるまで待つ.
        yield return ShowDialog(DialogMessage, new WaitWhile(() => dialogIndex_ < 0 && !stopCondition.N(p => p())));
        resultCallback(dialogIndex_);
        IsUse = false;
    }

    // エラー通知型のダイアログ表示.
    public IEnumerator ShowError(string title, string message, string yesText = null, string noText = null) {
        IsUse = true;
        yield return null;
        
        CreateMessageObject();

        // デフォルト値を設定.
        if(noText == null || noText.Equals(string.Empty)) {
            noText = "コピー";
        }
        if(yesText == null || yesText.Equals(string.Empty)) {
            yesText = "閉じる";
        }

        var fullMessage = message + "\n" + MixedTextMasterData.GetValue("TopDialogErrorCommonMsg");

        SetText(title, yesText, noText);

        yield return DialogMessage.SetMessage(fullMessage);
        SetSizeDelta(DialogMessage.GetWidth(), DialogMessage.GetHeight());

        // 閉じる まで待つ.
        yield return ShowDialog(DialogMessage, new WaitWhile(() => {
            if(dialogIndex_ == NoIndex) {
                dialogIndex_ = ErrorIndex;
                SetClipBoard(message);
            }

            return dialogIndex_ != YesIndex;
        }));
        IsUse = false;
    }

    // 画像型のダイアログ表示.
    public IEnumerator ShowPicture(string title, List<string> imageFileList, float pictureMoveSecond, string okText = null) {
        yield return null;
        IsUse = true;
        CreatePictureObject(pictureMoveSecond);

        // デフォルト値を設定.
        if(okText == null || okText.Equals(string.Empty)) {
            okText = "閉じる";
        }

        SetText(title, okText, null);

        DialogPicture.SetPicture(imageFileList);
        SetSizeDelta(DialogPicture.GetWidth(), DialogPicture.GetHeight());

        // 最終ページまで読むまでOKボタンを押せないようにする.
        if (DialogPicture.IsLastPage == false) {
            YesButton.interactable = false;
        }

        // 閉じる まで待つ.
        yield return ShowDialog(DialogPicture, new WaitWhile(() => {
            DialogPicture.Update();
            // 最終ページまで読んだらOKボタン表示する.
            if (DialogPicture.IsLastPage) {
                YesButton.interactable = true;
            }

            return dialogIndex_ < 0;
        }));
        IsUse = false;
    }

    private void CreateMessageObject()
    {
        if( DialogMessage == null )
        {
            DialogMessage = new TopDialogMessage(PartsTransform);
        }
    }

    private void CreatePictureObject(float pictureMoveSecond)
    {
        if (DialogPicture == null) {
            DialogPicture = new TopDialogPicture(PartsTransform, transform, pictureMoveSecond);
        }
    }

    private void SetText(string title, string yesText, string noText) {
        NoButton.transform.parent.gameObject.SetActive(noText != null);
        YesButton.transform.parent.gameObject.SetActive(yesText != null);

        // ボタンのテキストを設定.
        if (noText != null) {
            NoText.text = noText;
        }
        if (yesText != null) {
            YesText.text = yesText;
        }

        TitleText.text = title;

        NoButton.animator.Play("Normal");
        YesButton.animator.Play("Normal");
    }

    private void SetSizeDelta(Vector2 sizeDelta)
    {
        RectTransform.sizeDelta = sizeDelta;
    }

    private void SetSizeDelta(float contentWidth, float contentHeight) {
        SetSizeDelta(new Vector2(contentWidth, BaseHeight + contentHeight));
    }

    // ダイアログを表示する.
    // @param parts        : ダイアログ.
    // @param waitCallback : 表示中に待つ処理.
    private IEnumerator ShowDialog(TopDialogParts parts, IEnumerator waitCallback) {
        dialogIndex_ = ErrorIndex;

        parts.SetActive(true);
        AddGuardRequest();
        yield return Animator.PlayUpdate("In");

        yield return waitCallback;

        SubGuardRequest();
        yield return Animator.PlayUpdate("Out");

        parts.SetActive(false);
    }

#if UNITY_ANDROID && !UNITY_EDITOR
    private void SetClipBoard(string text)
    {
        AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        
        obj_Activity.Call("runOnUiThread", new AndroidJavaRunnable(()=> {
            AndroidJavaObject obj_cm = obj_Activity.Call<AndroidJavaObject>("getSystemService", "clipboard");
            AndroidJavaClass cls_ClipData = new AndroidJavaClass("android.content.ClipData");
            AndroidJavaObject obj_ClipData = cls_ClipData.CallStatic<AndroidJavaObject>("newPlainText", "simple text", text);
            obj_cm.Call("setPrimaryClip", obj_ClipData);
           }));
    }
#else
    private void SetClipBoard(string text) { }
#endif

    // ダイアログを外部から閉じる場合に.
    public IEnumerator HideDialog() {
        if (IsUse) {
            //ガード要求を解除
            SubGuardRequest();

            //ダイアログを閉じるアニメ
            yield return Animator.PlayUpdate("Out");

            //messageを表示していたら消す
            if (DialogMessage != null) {
                DialogMessage.SetActive(false);
            }

            //pictureを表示していたら消す
            if (DialogPicture != null) {
                DialogPicture.SetActive(false);
            }

            //サイズ調整
            sizeParam_.Apply(this);
            FooterSpace.gameObject.SetActive(true);
            HeaderSpace.gameObject.SetActive(true);

            IsUse = false;
        }
    }


    /// <summary>
    /// すぐに選択させるコマンド
    /// </summary>
    [System.Diagnostics.Conditional("TL_DEBUG")]
    public void CLICK_BUTTON(int dialogIndex) {
        dialogIndex_ = dialogIndex;
    }
}
