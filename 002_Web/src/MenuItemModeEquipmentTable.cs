/*
 * Shows the equipment list mode: a table built from the resident equipment data, a sort and filter
 * header, a sort and filter dialog, and a detail view opened by tapping a plate. The sort type
 * saved in local data sets up both the table and the dialog, and the dialog saves each new choice
 * back. The sort toggle and the detail view exclude each other: the toggle is ignored while the
 * detail is open, and a plate tap is ignored while the dialog is open. Closing the detail
 * refreshes the plates and destroys the shared detail object. FadeIn and FadeOut first wait for
 * the coroutine-run ProcInitialize to create the table and header.
 */
using UnityEngine;
using System.Collections;

public class MenuItemModeEquipmentTable : MenuItemModeBase {
  MenuEquipmentTableControl table_ = null;
  MenuSortFilterMilestone milestone_ = null;
  MenuSortFilterDialog<MenuEquipmentSortComponent, MenuEquipmentFilterComponent> dialog_ = null;
  MenuEquipmentDetailControl detailCtrl_ = null;
  bool isShowDetail_ = false;

  public MenuItemModeEquipmentTable(Transform parent) :
  base(parent) {
    detailCtrl_ = new MenuEquipmentDetailControl();
  }

  protected override IEnumerator ProcInitialize() {
    var sortType = Singleton<MenuLocalDataUtility>.Instance.GetSortType(
        MenuLocalDataUtility.Sort.EquipmentTable);
    // The table reads MenuResidentData.EquipmentTable, the same holder the disposal dialog removes
    // sold entries from.
    table_ = new MenuEquipmentTableControl(parent_, MenuResidentData.EquipmentTable, sortType);
    milestone_ = new MenuSortFilterMilestone();
    milestone_.Initialize(parent_, table_.Root.Find("Info"), SortButtonCallback);
    milestone_.Title.text = MixedTextMasterData.GetValue("MenuTitleEquipmentSelect");
    dialog_ = new MenuSortFilterDialog<MenuEquipmentSortComponent, MenuEquipmentFilterComponent>(
        parent_, "EquipmentSortFilterDialog", sortType, SetSaveData);
    dialog_.RegisterExecuteFunc(Rearray);
    dialog_.Execute();
    // The plate and sort-filter callbacks are registered before table_.Setup runs.
    table_.RegisterPlateButtonCallback(ShowDetailAction);
    table_.RegisterSortFilterCallback(milestone_.SetSortFilter);
    table_.Setup();
    detailCtrl_.SetCloseAction(CloseDetailAction);
    isShowDetail_ = false;
    MenuManager.RegisterBackButtonAction(action_);
    yield return null;
  }

  public override void Update() {
    if (table_ != null) {
      table_.UpdateSwipe();
      MenuYaorozuDetail detail = SingletonBehaviour<MenuManager>.Instance.YaorozuDetail;
      // While the shared detail reports IsBack, the equipment plates are refreshed on every Update
      // call.
      if (detail != null && detail.IsBack) {
        table_.UpdateEquipmentPlate();
      }
    }
  }

  protected void SortButtonCallback() {
    if (isShowDetail_ == true) { return; }
    dialog_.SetActive(!dialog_.IsActive);
  }

  void Rearray() {
    var sort = dialog_.Sort as MenuEquipmentSort;
    var filter = dialog_.Filter as MenuEquipmentFilter;
    // The table is rebuilt with the dialog's current filter and its current sort.
    table_.Rearray(filter, sort.CurrentSort);
  }

  public override IEnumerator FadeIn() {
    // ProcInitialize runs as a coroutine, so the header and table may not exist yet when a fade
    // starts.
    yield return new WaitWhile(() => { return (milestone_ == null || table_ == null); });
    milestone_.SetActive(true);
    table_.Animator.In();
    // The fade completes once animator layer 0 is in the Show state; FadeOut waits for Hide in the
    // same way.
    yield return new WaitWhile(() => { return table_.Animator.IsName(0, "Show") == false; });
  }

  public override IEnumerator FadeOut() {
    yield return new WaitWhile(() => { return (milestone_ == null || table_ == null); });
    milestone_.SetActive(false);
    table_.Animator.Out();
    yield return new WaitWhile(() => { return table_.Animator.IsName(0, "Hide") == false; });
  }


  void SetSaveData(MenuProperty.SortType type) {
    Singleton<MenuLocalDataUtility>.Instance.SetSortType(MenuLocalDataUtility.Sort.EquipmentTable, type);
  }

  void ShowDetailAction(MenuEquipmentData data) {
    if (dialog_.IsActive) { return; }
    isShowDetail_ = true;
    // The detail opens in Default mode when the holder of the equipment is in the user's list, and
    // in Simple mode otherwise.
    bool isYaorozuExists = LoadUserData.User.YaorozuList.Exists(data.Data.UserMasterId);
    var detailMode = (isYaorozuExists == true) ?
        MenuYaorozuDetail.Mode.Default :
        MenuYaorozuDetail.Mode.Simple;
    MenuYaorozuDetail detail = SingletonBehaviour<MenuManager>.Instance.YaorozuDetail;
    // The shared detail is created and initialized only when none exists, and SetMode is still
    // applied so a reused detail gets the right mode.
    if (detail == null) {
      detail = SingletonBehaviour<MenuManager>.Instance.CreateYaorozuDetail();
      detail.Initialize(detailMode);
    }
    detail.SetMode(detailMode);
    detailCtrl_.Show(data, true, detail);
  }

  void CloseDetailAction() {
    isShowDetail_ = false;
    table_.UpdateEquipmentPlate();
    if (SingletonBehaviour<MenuManager>.Instance.YaorozuDetail != null) {
      // The detail is destroyed on close, so the next plate tap creates and initializes a new one.
      SingletonBehaviour<MenuManager>.Instance.DestroyYaorozuDetail();
    }
  }
}
