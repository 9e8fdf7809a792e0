/*
 * Menu mode that lists the player's yaorozu, with sorting, sale candidates and a detail view.
 * ProcInitialize restores the saved sort type and passes SetSaveData, so a changed sort is saved
 * under the YaorozuTable key. Every Update frame does four things. A long tap adds or removes the
 * entry from the disposal candidates. OK starts the disposal dialog's sell coroutine. A plain
 * selection opens the detail and hides the table. The detail's back flag reverses that and
 * destroys the detail.
 */
using System.Collections;
using UnityEngine;

//-----------------------
// テーブル.
//-----------------------
public class MenuYaorozuModeTable : MenuItemModeBase
{
    //---------------------
	private MenuYaorozuTable table_;
	private MenuDisposalCandidate<MenuYaorozuInfo> candidate_;
	private MenuYaorozuDisposalDialog disposal_;

    //--------------------------------
    public MenuYaorozuModeTable(UnityEngine.Transform parent)
        : base(parent)
    {
	}

    //--------------------------------
    protected override IEnumerator ProcInitialize()
    {
        var sortType = Singleton<MenuLocalDataUtility>.Instance.GetSortType(MenuLocalDataUtility.Sort.YaorozuTable);
        table_ = new MenuYaorozuTable(parent_, MenuResidentData.YaorozuTable, sortType, SetSaveData, null);
        table_.SetActive(true);
        // 売却: 長押しで候補に入れ、OKで売却確認
        candidate_ = new MenuDisposalCandidate<MenuYaorozuInfo>(parent_, Vector2.zero);
        disposal_ = new MenuYaorozuDisposalDialog(parent_, candidate_);
        // OK is the sell trigger here; it starts the sale of the gathered candidates.
        table_.BtnCtrl.UseOkButton(true);

        MenuManager.RegisterBackButtonAction(action_);

        table_.Title.text = MixedTextMasterData.GetValue("MenuTitleYaorozuSelect");

        yield return null;
    }

    public override void Update()
    {
        table_.Update();
        candidate_.Update();
        // The long tap is handled before the detail branch. Clearing SelectInfo here means a
        // long-tapped entry toggles its candidate status but does not also open the detail below.
        if (table_.SelectInfo != null && table_.IsLongTap)
        {
            candidate_.AddOrRemove(table_.SelectInfo.AttachObject.transform, table_.SelectInfo);
            table_.ClearSelectInfo();
        }
        if (table_.IsSelect == MenuSelectTableBtnCtrl.Select.Ok)
        {
            // OK is cleared before the coroutine starts, so the next frame does not start a second
            // sale.
            table_.BtnCtrl.ClearSelect();
            var comp = parent_.gameObject.AddComponent<MenuCoroutineComponent>();
            comp.SetCoroutine(new MenuCoroutineFunc(disposal_.SellCoroutine));
        }
        var detail = SingletonBehaviour<MenuManager>.Instance.YaorozuDetail;
        if(table_.SelectInfo != null)
        {
            // If a detail already exists it is not refilled, but the selection is still consumed
            // and the table hidden.
            if (detail == null)
            {
                detail = SingletonBehaviour<MenuManager>.Instance.CreateYaorozuDetail();
                detail.Initialize(MenuYaorozuDetail.Mode.Default);
                detail.SetYaorozuData(table_.SelectInfo.CharacterData);
                detail.SetActive(true);
            }
            table_.SetEnableScrollRect(false);
            table_.ClearSelectInfo();
            table_.SetActive(false);
        }
        else if(detail != null && detail.IsBack)
        {
            table_.SetEnableScrollRect(true);
            table_.SetActive(true);
            // The back button goes back to this mode's action now that the table is visible again.
            MenuManager.RegisterBackButtonAction(action_);
            detail.SetActive(false);
            detail.ClearBackFlag();
            // The detail is hidden and its flag cleared before it is destroyed, so a later
            // selection creates a fresh one.
            SingletonBehaviour<MenuManager>.Instance.DestroyYaorozuDetail();
        }
    }

    private void SetSaveData(MenuProperty.SortType type)
    {
        Singleton<MenuLocalDataUtility>.Instance.SetSortType(MenuLocalDataUtility.Sort.YaorozuTable, type);
    }

    public override IEnumerator FadeIn()
    {
        yield return new WaitWhile(() => { return table_ == null; });
        table_.SetActive(true);

        var animator = table_.Animator;
        yield return new WaitWhile(() => { return !animator.IsName(0, "Show"); });
    }
    //--------------------------------
    public override IEnumerator FadeOut()
    {
        yield return new WaitWhile(() => { return table_ == null; });
        table_.SetActive(false);

        var animator = table_.Animator;
        yield return new WaitWhile(() => { return !animator.IsName(0, "Hide"); });
    }
}
