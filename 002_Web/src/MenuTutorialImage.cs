/*
 * Shows a full-screen tutorial image for one menu feature and waits for a key or button press
 * before closing it. Show records the type as viewed in local data and builds one Impl per page
 * through LoadImage. It then starts ShowCorotuine. The coroutine creates the UI under TopCanvas,
 * waits until every page's image is set and plays the In animation. It shows each page until a
 * press, then plays Out and destroys the panel and the UI object. isShowing_ blocks a second Show
 * only until Out begins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// メニュー用チュートリアル:インターフェース.
/// </summary>
public class MenuTutorialImage : MonoBehaviour
{
    /// <summary>
    /// 種類.
    /// </summary>
    public enum Type
    {
        /// <summary>
        /// Each value maps to exactly one texture path in LoadImage, so every type shows a single
        /// page.
        /// </summary>
        SingleQuest,        /// <summary>一人用クエスト.</summary>
        MultiQuest,         /// <summary>二人用クエスト.</summary>
        Party,              /// <summary>編成.</summary>
        FreeMap,            /// <summary>自由に冒険.</summary>
        LikabilityBook,     /// <summary>相性本.</summary>
        GraceMatching,      /// <summary>恩寵マッチング.</summary>
        Friend,             /// <summary>フレンド.</summary>
        Event,              /// <summary>イベント.</summary>
        Modification        /// <summary>改装.</summary>
    }

    private MenuDestroyBeholder beholder_;      //!< 破棄監視者.
    private MenuAnimatorObject animObj_;        //!< メニュー共通アニメーター.
    private Image image_;                       //!< イメージ.
    private List<Impl> impls_;                  //!< リソースリスト.

    private Type typeId_;                       //!< 選択中の種類.
    private int pageIndex_;                     //!< ページ番号(ページが複数ある場合).
    private bool isShowing_;                    //!< 表示中.

    private readonly starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/Tutorial/TutorialImage");   //!< キャッシュ.

    /// <summary>
    /// オブジェクト作成.
    /// </summary>
    private void CreateObject()
    {
        // Drops any earlier object first; SetAsLastSibling then puts the new root after its
        // siblings so it draws on top.
        DestroyObject();

        var top = DontDestroyObjects.Instance.transform.Find("TopCanvas");
        animObj_ = new MenuAnimatorObject(top, cacheObj_.I, "TutorialImage");
        beholder_ = gameObject.AddComponent<MenuDestroyBeholder>();
        beholder_.RegisterObject(animObj_.RootObject);

        var root = animObj_.RootObject.transform;
        root.SetAsLastSibling();

        image_ = root.Find("Image").GetComponent<Image>();
    }

    /// <summary>
    /// オブジェクト破棄.
    /// </summary>
    private void DestroyObject()
    {
        if(animObj_ == null) { return; }

        // Only the beholder component, to which the root was registered, is destroyed here;
        // animObj_ is then cleared so the null check above ends later calls.
        Destroy(beholder_);
        animObj_ = null;
    }

    /// <summary>
    /// 表示.
    /// </summary>
    /// <param name="typeId">種類ID.</param>
    public void Show(Type typeId)
    {
        if(isShowing_) { return; }

        isShowing_ = true;
        typeId_ = typeId;
        // The tutorial is saved as viewed when it starts, before any page is shown or confirmed.
        Singleton<MenuLocalDataUtility>.Instance.SetViewedTutorial(typeId_);
        Singleton<MenuLocalDataUtility>.Instance.Save();

        pageIndex_ = 0;
        impls_ = new List<Impl>();
        LoadImage();

        StartCoroutine(ShowCorotuine());
    }

    /// <summary>
    /// 表示コルーチン.
    /// </summary>
    /// <returns>回す奴.</returns>
    private IEnumerator ShowCorotuine()
    {
        isShowing_ = true;
        CreateObject();
        // This run's object is kept so the end of the coroutine can tell whether a later Show has
        // replaced animObj_.
        var animObj = animObj_;

        var root = animObj_.RootObject.transform;
        root.SetAsLastSibling();
        //パネル貼ります
        var panelObj = new MenuPanelObject(root, "PanelObject", Vector3.zero, new Vector2(Screen.width, Screen.height), Color.clear);
        // Placed first under the root so it sits behind the image.
        panelObj.Object.transform.SetAsFirstSibling();

        //リソースの準備完了を待機
        foreach (var impl in impls_)
        {
            var holdData = impl.HoldData;
            // Waits on each page in list order; a page whose image is already set costs no frame.
            if(!holdData.IsSetImage)
            {
                yield return new WaitWhile(() => !holdData.IsSetImage);
            }
        }

        animObj_.Animator.In();

        for(; pageIndex_ < impls_.Count; pageIndex_++)
        {
            image_.sprite = impls_[pageIndex_].HoldData.Image;
            //特に画像のサイズに合わせる
            var rt = root as RectTransform;
            // The root takes the texture's pixel size; for example, a 1024×512 texture gives a
            // sizeDelta of (1024, 512).
            rt.sizeDelta = new Vector2(image_.sprite.texture.width, image_.sprite.texture.height);

            //okが押されるまで待機
            yield return new WaitUntil(() => Input.anyKeyDown);
            // Input.anyKeyDown stays true through the frame of the press, so waiting one more
            // frame keeps a single press from also passing the next page.
            yield return null;
        }

        animObj_.Animator.Out();
        // Cleared as soon as Out starts, so a new Show may run while this object is still
        // animating out.
        isShowing_ = false;

        //Outの終了を待機
        yield return new WaitUntil(() => animObj_ != animObj || animObj.Animator.IsName(0, "Hide"));

        Destroy(panelObj.Object);
        // If a newer Show created another object, that object is left alone and only this run's
        // panel is destroyed.
        if(animObj_ == animObj) { DestroyObject(); }
    }

    /// <summary>
    /// 画像ロード.
    /// </summary>
    private void LoadImage()
    {
        switch (typeId_)
        {
            case Type.SingleQuest:      impls_.Add(new Impl("UI/Tutorial/Textures/TutorialImage01")); break;
            case Type.FreeMap:          impls_.Add(new Impl("UI/Tutorial/Textures/TutorialImage04")); break;
            case Type.MultiQuest:       impls_.Add(new Impl("UI/Tutorial/Textures/TutorialImage02")); break;
            case Type.Event:            impls_.Add(new Impl("UI/Tutorial/Textures/TutorialImage08")); break;
            case Type.Party:            impls_.Add(new Impl("UI/Tutorial/Textures/TutorialImage03")); break;
            case Type.Modification:     impls_.Add(new Impl("UI/Tutorial/Textures/TutorialImage09")); break;
            case Type.LikabilityBook:   impls_.Add(new Impl("UI/Tutorial/Textures/TutorialImage05")); break;
            case Type.GraceMatching:    impls_.Add(new Impl("UI/Tutorial/Textures/TutorialImage06")); break;
            case Type.Friend:           impls_.Add(new Impl("UI/Tutorial/Textures/TutorialImage07")); break;
        }

        // Each Impl loads its sprite here, before Show starts the coroutine.
        impls_.ForEach((Impl impl) => { impl.Load(); });
    }

    /// <summary>
    /// チュートリアル画像の取得.
    /// </summary>
    /// <param name="gameObject">アタッチ・ゲームオブジェクト.</param>
    /// <returns>チュートリアル画像.</returns>
    public static MenuTutorialImage GetTutorialImage(GameObject gameObject)
    {
        var menuTutorial = gameObject.GetComponent<MenuTutorialImage>();
        // The component is added only when the object has none, so repeated calls reuse one
        // instance.
        if(menuTutorial == null)
        {
            menuTutorial = gameObject.AddComponent<MenuTutorialImage>();
        }

        return menuTutorial;
    }

    /// <summary>
    /// 実体.
    /// </summary>
    private class Impl
    {
        private string path_;                   //!< パス.
        private MenuImageHolderData data_;      //!< データ.

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="path">リソースパス.</param>
        public Impl(string path)
        {
            path_ = path;
            data_ = new MenuImageHolderData();
        }

        /// <summary>
        /// 保持データ.
        /// </summary>
        public MenuImageHolderData HoldData
        {
            get { return data_; }
        }

        /// <summary>
        /// ロード
        /// </summary>
        public void Load()
        {
            var tex = ResourceLoader.Load<Sprite>(path_, ResourceLoader.DataFolder.Root);

            data_.SetImage(tex);
        }
    }
}
