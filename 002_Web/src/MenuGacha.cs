/*
 * Runs the gacha menu screen. While the menu is active and neither a common dialog nor the issue
 * flow is up, each Update polls the plate control's current selection. It sends a single or multi
 * draw to the confirm dialog, the issue button to MenuGachaIssue, and the detail button to a large
 * OK dialog. The confirm dialog reports back through ConfirmCallback, which turns the remembered
 * selection into TypeId, or through ClearSelect, which resets it; callers read TypeId to learn
 * what was confirmed. A subscription made in the constructor hides this menu while the issue
 * dialogs are open and shows it again afterwards.
 */
using UniRx;
using UnityEngine;

/// <summary>
/// Gacha.
/// </summary>
public class MenuGacha
{
    /// <summary>
    /// Type.
    /// </summary>
    public enum Type
    {
        None,   //!< なし.
        Single, //!< 単発.
        Multi,  //!< 複数.
    }

    private starling.CachedGameObject cachedObj_ = new starling.CachedGameObject("UI/Gacha/Gacha");

    private MenuAnimatorObject animObj_;             //!< アニメオブジェクト.
    private MenuGachaPlateControl plate_;           //!< プレート.
    private readonly MenuGachaMasterList masterList_;        //!< マスターリスト.
    private MenuGachaConfirmDialog confirm_;        //!< 確認.
    private MenuGachaIssue issue_;

    /// <summary>
    /// Holds the plate selection from the moment the confirm dialog is set up until its callback
    /// runs. ConfirmCallback reads it to choose TypeId, and both ConfirmCallback and ClearSelect
    /// reset it to None.
    /// </summary>
    private MenuGachaPlate.Select keepSelectId_;    //!< セレクトID.
    private bool isActive_;                         //!< アクティブ？.
    /// <summary>
    /// Set again on every active Update. It stays true while a common dialog or the issue flow is
    /// showing, and false otherwise.
    /// </summary>
    private bool isShowDialog_;                     //!< ダイアログ表示中？


    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="parent">親.</param>
    /// <param name="masterList">マスターデータリスト.</param>
    public MenuGacha(Transform parent, MenuGachaMasterList masterList)
    {
        masterList_ = masterList;
        animObj_ = new MenuAnimatorObject(parent, cachedObj_.I, "Gacha");

        var t = animObj_.RootObject.transform;

        // プレート.
        plate_ = new MenuGachaPlateControl(t.Find("PosGachaPlate"), masterList_);
        // 確認ダイアログ.
        confirm_ = new MenuGachaConfirmDialog(animObj_.RootObject, ConfirmCallback, ClearSelect);
        // 排出確認
        issue_ = new MenuGachaIssue(parent);
        // Starts loading the discharge data in a coroutine. Until that finishes, ShowIssueDialog
        // returns without doing anything, so issue taps made during loading are dropped.
        issue_.Setup();

        ClearSelect();
        isActive_ = false;
        isShowDialog_ = false;

        // The issue flow emits true when it starts, which runs SetActive(false) and plays Out. It
        // emits false when it ends, which reactivates the menu and plays In. AddTo ties the
        // subscription to the lifetime of the menu root object.
        issue_.OnChangeGachaIssueAnimatorState.
            Subscribe(open => SetActive(!open)).
            AddTo(t.gameObject);
    }

    /// <summary>
    /// アニメーター.
    /// </summary>
    public MenuInOutAnimator Animator
    {
        get
        {
            return animObj_.Animator;
        }
    }
    /// <summary>
    /// バナーインデックス.
    /// </summary>
    public int BannerIndex
    {
        get
        {
            return plate_.PageIndex;
        }
    }
    /// <summary>
    /// ガチャマスター.
    /// </summary>
    /// <returns>ガチャマスター.</returns>
    public MenuGachaData GetGachaData()
    {
        // Looks up the master entry for the gacha on the currently shown plate page, falling back
        // to GetDataOrDefault's default when the id is not found.
        return masterList_.GetDataOrDefault(plate_.Current.GachaId);
    }
    /// <summary>
    /// タイプを取得.
    /// </summary>
    /// <returns>タイプ.</returns>
    public Type TypeId { get; private set; }
    /// <summary>
    /// ダイアログ表示中？.
    /// </summary>
    public bool IsShowDialog
    {
        get
        {
            return isShowDialog_;
        }
    }
    /// <summary>
    /// 更新.
    /// </summary>
    public void Update()
    {
        // While inactive, the plate is neither updated nor has its selection cleared.
        if (!isActive_)
        {
            return;
        }
        // Assume a dialog is blocking until the check below proves otherwise; while blocked, the
        // plate is not updated and no selection is acted on.
        isShowDialog_ = true;
        if (!MenuCommonDialog.IsShowing && !issue_.IsActive)
        {
            isShowDialog_ = false;
            plate_.Update();
            switch (plate_.Current.SelectId)
            {
                case MenuGachaPlate.Select.Single:
                    // 単発ガチャを選択.
                    keepSelectId_ = plate_.Current.SelectId;
                    confirm_.SetupSingle(GetGachaData());
                    break;
                case MenuGachaPlate.Select.Multi:
                    // 複数ガチャを選択.
                    keepSelectId_ = plate_.Current.SelectId;
                    confirm_.SetupMulti(GetGachaData());
                    break;
                case MenuGachaPlate.Select.Issue:
                    // 排出一覧を選択
                    issue_.ShowIssueDialog(plate_.Current.IssueText, GetGachaData());
                    break;
                case MenuGachaPlate.Select.Detail:
                    // ガチャ詳細を選択.
                    Detail();
                    break;
           }
        }
        // Runs on every active frame, including frames where a dialog blocked handling. A tap made
        // while a dialog was up is therefore discarded instead of being acted on later, and each
        // selection is handled at most once.
        plate_.Current.ClearSelect();
    }
    /// <summary>
    /// アクティブであるフラグを設定.
    /// </summary>
    /// <param name="isActive">アクティブである.</param>
    public void SetActive(bool isActive)
    {
        isActive_ = isActive;
        if (isActive)
        {
            Animator.In();
        }
        else
        {
            Animator.Out();
        }
    }
    /// <summary>
    /// 詳細ダイアログを表示.
    /// </summary>
    private void Detail()
    {
        MenuGachaData gacha = GetGachaData();
		string detail = gacha.Master.description_;

        // Each call adds a new MenuCoroutineComponent to the root. It runs ShowLargeOkDialog with
        // the plate's detail text and the master description as its two string arguments.
        MenuCoroutineComponent detailDialog = animObj_.RootObject.AddComponent<MenuCoroutineComponent>();
        detailDialog.SetCoroutine(new MenuCoroutineFunc<string, string>(MenuCommonDialog.ShowLargeOkDialog, plate_.Current.DetailText, detail));
    }
    /// <summary>
    /// 確認ダイアログのコールバック.
    /// </summary>
    /// <param name="num">しきい値.</param>
    private void ConfirmCallback(int num)
    {
        // Only num == 1 together with a kept Single or Multi selection yields a type. For example,
        // Multi with num 1 gives Type.Multi, while num 0 or a kept Issue selection leaves None.
        // The kept selection is cleared either way.
        TypeId = Type.None;
        if (num == 1)
        {
            switch (keepSelectId_)
            {
                case MenuGachaPlate.Select.Single:
                    TypeId = Type.Single;
                    break;
                case MenuGachaPlate.Select.Multi:
                    TypeId = Type.Multi;
                    break;
            }
        }
        keepSelectId_ = MenuGachaPlate.Select.None;
    }
    /// <summary>
    /// 選択を解除.
    /// </summary>
    public void ClearSelect()
    {
        TypeId = Type.None;
        keepSelectId_ = MenuGachaPlate.Select.None;
    }
    /// <summary>
    /// プレートのリフレッシュ.
    /// </summary>
    /// <param name="gachaId">ガチャID.</param>
    public void RefreshPlate(int gachaId)
    {
        // Maps the gacha id to its page index and reinitialises the plate on that page.
        var index = plate_.GachaId2PageIndex(gachaId);
        plate_.Init(index);
    }
}
