/*
 * Builds and rearranges the candidate lists of the equipment change screen: one tab per category
 * the character may equip, each with its own plate grid, plus a sort and filter dialog. The saved
 * sort type is read on construction and written back through SetSaveData. When the dialog
 * executes, Rearray checks whether the filter or the sort changed and starts RearrayCoroutine.
 * That coroutine hides every plate, filters and sorts each tab, reorders the plate objects and
 * shows the selected tab's plates.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class MenuYaorozuModificationTabControl
{
	private List<MenuYaorozuModificationTabItem>	items_;
	private	MenuSortFilterDialog<MenuEquipmentSortComponent, MenuEquipmentFilterComponent>	dialog_;
	private Transform	parent_;

	private MenuProperty.SortType	sortType_;
	/// <summary>
	/// isNeedRearray_ holds a pending change, and isRunningRearray_ blocks a second rearrange while
	/// one runs.
	/// </summary>
	private bool	isNeedRearray_;
	private bool	isRunningRearray_;
	private TextMeshProUGUI	sortText_;
	private TextMeshProUGUI	filterText_;

	public MenuYaorozuModificationTabControl(Transform parent)
	{
		parent_ = parent;
		items_ = null;

		isNeedRearray_		= false;
		isRunningRearray_	= false;
		sortType_ = Singleton<MenuLocalDataUtility>.Instance.GetSortType(MenuLocalDataUtility.Sort.ModificationEquipment);

		//ダイアログを作る
		dialog_ = new MenuSortFilterDialog<MenuEquipmentSortComponent, MenuEquipmentFilterComponent>(parent_
			, "EquipmentSortFilterDialog"
			, sortType_
			, SetSaveData );
		// Executing the dialog calls Rearray.
		dialog_.RegisterExecuteFunc(Rearray);
	}

	public bool IsShowSortFilterDialog { get { return dialog_.IsActive; } }

	public void Setup(MenuYaorozuEquipment yaorozuEquip, MenuEquipmentSortHolder holderData, Action<MenuEquipmentData> action)
	{
		// Tabs are built only on the first call, so the set of categories is fixed then; later
		// calls only refresh the plates that already exist.
		if (items_ == null) {
			items_ = new List<MenuYaorozuModificationTabItem>();

			Transform tabBtn = parent_.Find("TabBtn");
			ToggleGroup toggleGroup = tabBtn.Find("ToggleBtn").GetComponent<ToggleGroup>();
			Transform tabParent = toggleGroup.transform.GetChild(0);

			//ソート＆フィルター名のテキストを設定しておく
			Transform info			= parent_.Find("Info");
			filterText_	= info.Find("Filter/TextSpace/TextSrotCurrent").GetComponent<TextMeshProUGUI>();
			sortText_	= info.Find("Sort/TextSpace/TextSrotCurrent"  ).GetComponent<TextMeshProUGUI>();
			filterText_.text = MenuProperty.FilteringString(false);
			sortText_.text   = MenuProperty.SortType2String(sortType_);

			Transform listRoot	= parent_.Find("List/Scroll View");
			GridLayoutGroup gridGroup = listRoot.Find("Viewport/ListLayout").GetComponent<GridLayoutGroup>();

			foreach (EquipmentCategory categoryId in holderData.Keys) {
				if (!MenuCharacterData.CheckEquipmentCategory( yaorozuEquip.YaorozuData, categoryId ) ) {
					continue;
				}
				MenuYaorozuModificationTabItem item = new MenuYaorozuModificationTabItem(tabParent, categoryId, holderData, yaorozuEquip.YaorozuData );
				item.SetPlateButtonAction(action);
				item.ToggleButton.group = toggleGroup;
				item.ToggleButton.isOn = false;
				// Only the first tab created starts with visible plates.
				item.MakeEquipmentPlate(gridGroup.transform, items_.Count == 0);

				items_.Add(item);
			}

			//最初の1つだけ、trueにする
			if (items_.Count > 0) {
				items_[0].ToggleButton.isOn = true;
			}
		}
		else {
			foreach (var item in items_) {
				item.SetEquipmentPlate();
			}
		}
	}

	public void SetInteractable(bool isTrue)
	{
		// Before the first Setup there are no tabs to update.
		if (items_ == null)		{ return; }
		foreach (var item in items_) {
			item.SetInteractable(isTrue);
		}
	}

	public void Rearray()
	{
		var sort = dialog_.Sort as MenuEquipmentSort;
		var filter = dialog_.Filter as MenuEquipmentFilter;

		// While a rearrange runs, the call returns before the change check, so the filter's change
		// flag stays set and the next call picks it up.
		if (isRunningRearray_) {
			return;
		}

		//フィルター情報に変更のあるなし
		if (filter.IsChange() ||  sortType_ != sort.CurrentSort) {
			isNeedRearray_ = true;
		}
		// The filter's change flag is cleared even when nothing ends up being rearranged.
		filter.ClearChange();

		//変更が無い
		if (!isNeedRearray_) {
			return;
		}
		isNeedRearray_ = false;
		// Stored before the coroutine starts, so the coroutine sorts by the new type and the next
		// comparison uses it.
		sortType_ = sort.CurrentSort;

		// Runs through UniRx without keeping the subscription.
		Observable.FromCoroutine( RearrayCoroutine ).Subscribe();
	}

	private IEnumerator RearrayCoroutine()
	{
		isRunningRearray_	= true;
		var filter		= dialog_.Filter as MenuEquipmentFilter;

		//装備リストの枠を、一旦全て非表示にしておく
		foreach (var data in items_) {
			// Hides the plates of every fittable item in every tab before any filtering.
			List<MenuEquipmentInfo> list = data.PickupFittableItem().ToList();

			list.ForEach(info => info.AttachObject.SetActive(false));
		}

		//アクティブにする対象のフィルター処理をする
		foreach (var data in items_) {
			data.ProcFilter(filter);
		}

		// One frame passes between filtering and sorting.
		yield return null;

		//アクティブ対象をソートする
		foreach (var data in items_) {
			data.SortBy(sortType_);
		}

		//装備リストの枠をアイテム情報順に並び替える
		MenuEquipmentTableActiveItem activeItem = null;
		foreach (var data in items_) {
			// Moving each plate to the last sibling in sorted order makes the grid children follow
			// the sort, tab after tab.
			data.ActiveItem.Data.ForEach(info => info.AttachObject.transform.SetAsLastSibling());
			//「今アクティブなタブ」はひとつだけ
			if (data.ToggleButton.isOn) {
				// Only the tab whose toggle is on is shown. If none is on, no plates become
				// visible and the filter text reports no filtering.
				activeItem = data.ActiveItem;
			}
		}

		//フィルター状態テキストの表示
		bool isFiltering = false;
		if (activeItem != null) {
			//アクティブ設定を行う
			activeItem.SetActive(true);
			//アクティブアイテム側のフィルター状態を保存しておく
			isFiltering = activeItem.IsFiltering;
		}
		filterText_.text = MenuProperty.FilteringString(isFiltering);

		//ソート状態テキストの表示
		sortText_.text   = MenuProperty.SortType2String(sortType_);

		isRunningRearray_ = false;
		yield return null;
	}

	private void SetSaveData(MenuProperty.SortType type)
	{
		Singleton<MenuLocalDataUtility>.Instance.SetSortType( MenuLocalDataUtility.Sort.ModificationEquipment, type );
	}

	public void ShowSortFilterDialog()
	{
		dialog_.SetActive(true);
	}
};
