/*
 * Drives a two-button sell confirmation dialog. The constructor instantiates the dialog prefab
 * under the header/footer, wires the OK and cancel buttons, and builds one icon-plus-highlight
 * slot per child of the icon layout. A subclass fills those slots in the abstract Setup, and its
 * result tells the public Setup(price, isYaorozu) whether to show the rarity warning text. Callers
 * reset the answer with ClearSelect, call Setup, and show the dialog with SetActive(true). They
 * then poll IsSelect until a button sets it, and hide the dialog again.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public abstract class MenuDisposalDialog<T>
{
    public enum Select
    {
        None,
        Ok,
        Cancel,
    };

    /// <summary>
    /// Per-slot objects: the instantiated icon, its highlight overlay and the animator that shows
    /// or hides that highlight.
    /// </summary>
    protected class Bundle
    {
        public MenuInstantiateObject icon_;
        public MenuInstantiateObject highLight_;
        public MenuInOutAnimator animator_;
    };

    private Transform     root_;
    private MenuInOutAnimator animator_;

    private ExButton ok_;
    private ExButton cancel_;

    protected MenuDisposalCandidate<T> candidate_;
    protected Bundle[] bundle_;

    //----------------------------------------------------------------
    // 継承メソッド
    //----------------------------------------------------------------


    //! セットアップ
    protected abstract bool Setup();

    //----------------------------------------------------------------
    // メソッド
    //----------------------------------------------------------------

    //! コンストラクタ
    public MenuDisposalDialog(Transform parent, GameObject iconOrg, MenuDisposalCandidate<T> candidate)
    {
        starling.CachedGameObject dialogObj    = new starling.CachedGameObject("UI/Dialog/DisposalDialog");
        starling.CachedGameObject highLightObj = new starling.CachedGameObject("UI/_Common/Icon/IconHighlight");

        var animObj = new MenuAnimatorObject(MenuRoot.HeaderFooter.transform, dialogObj.I, "DisposalDialog");

        GameObject root  = animObj.RootObject;
        animator_ = animObj.Animator;

        // The root is parented under the header/footer transform rather than under parent, so it
        // is registered with a MenuDestroyBeholder added to parent instead.
        var beholder = parent.gameObject.AddComponent<MenuDestroyBeholder>();
        beholder.RegisterObject(root);

        root_ = root.transform;
        candidate_ = candidate;

        Title    = root_.Find("Dialog/HeaderSpace/TitleName/TextTitle").GetComponent<TextMeshProUGUI>();
        Contents = root_.Find("ContentSpace/TextDisposal").GetComponent<TextMeshProUGUI>();

        cancel_ = root_.Find("Dialog/BtnHorizontalLayout/BtnLayout00/Btn").gameObject.GetComponent<ExButton>();
        cancel_.onClick.AddListener(CancelCallback);

        ok_     = root_.Find("Dialog/BtnHorizontalLayout/BtnLayout02/Btn").gameObject.GetComponent<ExButton>();
        ok_.onClick.AddListener(OkCallback);

        // 売却情報アイコン
        Transform icons = root_.Find("ContentSpace/IconLayout");

        // The prefab sets the slot count: each child of IconLayout gives one Bundle, built inside
        // that child's first child and sized to its sizeDelta.
        bundle_ = new Bundle[icons.childCount];
        for(int i = 0; i < bundle_.Length; ++i) {
            RectTransform rt = icons.GetChild(i).GetChild(0) as RectTransform;

            var iconInfo = new MenuInstantiateObject(rt, iconOrg, "CharaIcon", rt.sizeDelta);
            var highInfo = new MenuInstantiateObject(rt, highLightObj.I, "HighLight", rt.sizeDelta);

            var animator = new MenuInOutAnimator(highInfo.GetObject().GetComponent<Animator>());

            var bundle = new Bundle();
            bundle.icon_      = iconInfo;
            bundle.highLight_ = highInfo;
            bundle.animator_  = animator;

            bundle_[i] = bundle;
        }

        IsSelect = Select.None;
        Price    = 0;
    }

    //! タイトルへのアクセス
    public TextMeshProUGUI Title { get; private set; }

    //! 質問文章へのアクセス
    public TextMeshProUGUI Contents { get; private set; }

    //! 選択フラグへのアクセス
    public Select IsSelect { get; private set; }

    //! 売却金額へのアクセス
    public int Price { get; private set; }

    //! セットアップ
    public void Setup(int price, bool isYaorozu)
    {
        // 売却金額
        Transform root = root_.Find("ContentSpace/Zenny/Amount");
        var amount = root.GetComponent<TextMeshProUGUI>();
        // The amount label shows the plain integer, so 1200 is written as "1200" with no
        // separator.
        amount.text = price.ToString();

        Price = price;

        // メッセージ内容
        bool isSetRarity = Setup();

        // The subclass Setup runs before the texts are chosen because its result selects the
        // alert: true picks the ...RarityAlert key, false the plain alert.
        string contStr;
        string dialogStr;

        if (isYaorozu) {

            contStr   = MixedTextMasterData.GetValue("MenuYaorozuDisposalConfirmTitle");
            dialogStr = isSetRarity
                      ? MixedTextMasterData.GetValue("MenuYaorozuDisposalRarityAlert")
                      : MixedTextMasterData.GetValue("MenuYaorozuDisposalAlert");
        } else {
            contStr = MixedTextMasterData.GetValue("MenuEquipmentDisposalConfirmTitle");
            dialogStr = isSetRarity
                      ? MixedTextMasterData.GetValue("MenuEquipmentDisposalRarityAlert")
                      : MixedTextMasterData.GetValue("MenuEquipmentDisposalAlert");
        }

        Title.text    = contStr;
        Contents.text = dialogStr;

        // SE設定
        ok_.SetButtonSE(ExButton.SEType.None);
        // OK gets SEType.None while cancel gets the cancel sound; OkCallback plays its own sound
        // on the first accepted press.
        cancel_.SetButtonSE(ExButton.SEType.Cancel);
    }

    //! アクティブを設定
    public void SetActive(bool isActive)
    {
        if(isActive) {
            animator_.In();
        }
        else {
            // Hiding also pushes out every slot highlight, while showing leaves them as the last
            // Setup set them.
            animator_.Out();

            for(int i = 0; i < bundle_.Length; ++i) {
                var animator = bundle_[i].animator_;
                animator.Out();
            }
        }
    }

    //! 入力クリア
    public void ClearSelect()
    {
        IsSelect = Select.None;
    }

    //! ＯＫボタンが押された時のコールバック
    private void OkCallback()
    {
        // First press wins: once OK or cancel has set IsSelect, later presses of either button are
        // ignored until ClearSelect, so OK then cancel leaves Ok.
        if(IsSelect != Select.None) {
            return;
        }
        IsSelect = Select.Ok;

        AudioManager.PlaySe("SMoney");
    }

    //! キャンセルボタンが押された時のコールバック
    private void CancelCallback()
    {
        if(IsSelect != Select.None) {
            return;
        }
        IsSelect = Select.Cancel;
    }
};
