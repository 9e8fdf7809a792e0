using System.Collections;
using UnityEngine;

//-----------------------
// テーブル.
//-----------------------
public class MenuYaorozuModeTable : MenuItemModeBase
{
    //---------------------
	private MenuYaorozuTable table_;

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

        MenuManager.RegisterBackButtonAction(action_);

        table_.Title.text = MixedTextMasterData.GetValue("MenuTitleYaorozuSelect");

        yield return null;
    }

    public override void Update()
    {
        table_.Update();
        var detail = SingletonBehaviour<MenuManager>.Instance.YaorozuDetail;
        // A selection opens the detail only if none exists, but the table is hidden either way.
        if(table_.SelectInfo != null)
        {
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
            // Take the back button back from the detail screen.
            MenuManager.RegisterBackButtonAction(action_);
            detail.SetActive(false);
            detail.ClearBackFlag();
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
