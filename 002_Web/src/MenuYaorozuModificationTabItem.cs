/*
 * Represents one category tab of the candidate list. It creates a toggle tab and a disabled-tab
 * object under a new RectTransform, loads the category icon and builds one unit plate per fittable
 * item in a coroutine. The fittable set is recomputed from the shared sort holder on each call.
 * activeItem_ holds the subset left after filtering and sorting, which the tab control uses to
 * order and show the plates. Toggle changes show or hide that subset, and plate clicks go to the
 * registered action.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MenuYaorozuModificationTabItem
{
	private starling.CachedGameObject cacheTab_ = new starling.CachedGameObject("UI/Equipment/BtnEquipTab");
	private starling.CachedGameObject cacheDis_ = new starling.CachedGameObject("UI/Equipment/BtnEquipTabDisable");

	private GameObject	rootObject_;
	private GameObject	tab_;
	private GameObject	disTab_;
	private Toggle		toggle_;
	
	private EquipmentCategory		categoryId_;
	private YaorozuData				yaorozuData_;
	private MenuEquipmentSortHolder	holderData_;

	private MenuEquipmentTableActiveItem	activeItem_;

	public MenuEquipmentTableActiveItem	ActiveItem { get { return activeItem_; } }
	public Toggle							ToggleButton { get { return toggle_; } }

	private List<MenuEquipmentUnitPlate>	plateList_;
	private bool	isMakePlate_;
	private bool	isActive_;
	private Action<MenuEquipmentData>	buttonAction_;

	public MenuYaorozuModificationTabItem(Transform parent, EquipmentCategory categoryId, MenuEquipmentSortHolder holderData, YaorozuData yaorozuData)
	{
		categoryId_		= categoryId;
		holderData_		= holderData;
		yaorozuData_	= yaorozuData;

		// The GameObject is named after the category.
		rootObject_ = new GameObject(categoryId_.ToString());
		RectTransform rectTransform = rootObject_.AddComponent<RectTransform>();
		rectTransform.SetParent(parent);

		// Position and scale are reset after parenting so the tab sits at the parent's origin at
		// unit scale.
		rectTransform.localPosition = Vector3.zero;
		rectTransform.localScale = Vector3.one;

		tab_ = MenuInstantiateObject.Instantiate(rectTransform, cacheTab_.I, "BtnEquipTab");
		disTab_ = MenuInstantiateObject.Instantiate(rectTransform, cacheDis_.I, "BtnEquipTabDisable");

		toggle_ = tab_.GetComponent<Toggle>();
		toggle_.onValueChanged.AddListener(ToggleChangeEvent);

		//装備アイコンを設定する
		MenuCoroutineComponent co = rootObject_.AddComponent<MenuCoroutineComponent>();
		co.SetCoroutine(new MenuCoroutineFunc(SetEquipIconCoroutine));

		activeItem_ = new MenuEquipmentTableActiveItem();

		plateList_ = null;
		isMakePlate_ = false;
		// Overwritten by MakeEquipmentPlate.
		isActive_	= true;
	}

	private IEnumerator SetEquipIconCoroutine()
	{
		Image image = tab_.transform.Find("Normal/EquipImage").GetComponent<Image>();
		MenuImageHolderData holder = Singleton<MenuImageManager>.Instance.GetIconEquipmentCategory(categoryId_, MenuImageLoadType.Sync);
		// When the icon is not ready yet, the coroutine waits until the holder reports it set.
		if (!holder.IsSetImage) {
			yield return new WaitUntil(() => holder.IsSetImage);
		}

		image.sprite = holder.Image;
	}

	public IEnumerable<MenuEquipmentInfo> PickupFittableItem()
	{
		var categoryData		= holderData_.GetCategoryData(categoryId_);
		// Nothing is cached. Plate building, filtering and the tab control's rearrange each get a
		// fresh result from the holder.
		var filteredCategoryData = MenuYaorozuModification.PickupFittableItem(categoryData, yaorozuData_);
		return filteredCategoryData;
	}

	public void ProcFilter(MenuEquipmentFilter filter)
	{
		var items = PickupFittableItem();

		activeItem_.ProcFilter(items, filter);
	}

	public void SortBy(MenuProperty.SortType sortType)
	{
		switch (sortType) {
		// Any other sort type leaves the current order unchanged.
		case MenuProperty.SortType.Id:			activeItem_.Data.Sort(MenuEquipmentSortHolder.SortById);	break;
		case MenuProperty.SortType.Element:		activeItem_.Data.Sort(MenuEquipmentSortHolder.SortByElement);	break;
		case MenuProperty.SortType.Rarity:		activeItem_.Data.Sort(MenuEquipmentSortHolder.SortByRarity);	break;
		case MenuProperty.SortType.Level:		activeItem_.Data.Sort(MenuEquipmentSortHolder.SortByLevel);	break;
		case MenuProperty.SortType.NativeStrength:	activeItem_.Data.Sort(MenuEquipmentSortHolder.SortByStrength);	break;
		case MenuProperty.SortType.NativeHp:		activeItem_.Data.Sort(MenuEquipmentSortHolder.SortByHP);	break;
		case MenuProperty.SortType.NativeSp:		activeItem_.Data.Sort(MenuEquipmentSortHolder.SortBySP);	break;
		case MenuProperty.SortType.NativeHit:		activeItem_.Data.Sort(MenuEquipmentSortHolder.SortByHit);	break;
		case MenuProperty.SortType.New:			activeItem_.Data.Sort(MenuEquipmentSortHolder.SortByNew);	break;
		default:	break;
		}
	}

	public void MakeEquipmentPlate(Transform parent, bool isActive)
	{
		// Plates are built once per tab. The flag is set before the coroutine starts, so a second
		// call during the build is ignored.
		if (isMakePlate_)				{ return;}
		isMakePlate_ = true;
		isActive_ = isActive;

		MenuCoroutineComponent co = rootObject_.AddComponent<MenuCoroutineComponent>();
		co.SetCoroutine(new MenuCoroutineFunc<Transform>(MakeEquipmentPlateCoroutine, parent));
	}

	private IEnumerator MakeEquipmentPlateCoroutine(Transform parent)
	{
		var plateList = new List<MenuEquipmentUnitPlate>();
		// The holder's lists are rebuilt by its sort on a worker thread, so they are read once it has finished.
		yield return new WaitWhile(() => holderData_.IsSorting);

		//表示アイテムを算出する
		IEnumerable<MenuEquipmentInfo> itemList = PickupFittableItem();
		// Until the first filter runs, the active set holds every fittable item.
		activeItem_.Data.AddRange(itemList);
		foreach (var item in itemList) {
			var plate = new MenuEquipmentUnitPlate(parent);
			plate.SetEquipmentData(item.EquipmentData);
			plate.SetButtonAction(PlateButtonAction);
			// Plates start visible only for the first tab.
			plate.SetActive(isActive_);
			// Linking the plate to its item lets the tab control hide and reorder plates through
			// the item list.
			item.SetAttachObject( plate.Root.gameObject );

			plateList.Add(plate);
			// One plate is created per frame.
			yield return null;
		}
		// The list is published only after every plate exists. Until then, refresh, toggle and
		// interactable calls skip the plates.
		plateList_ = plateList;
		isMakePlate_ = true;
	}

	public void SetEquipmentPlate()
	{
		if (plateList_ == null) {
			return;
		}
		plateList_.ForEach(plate => plate.SetEquipmentData());
	}

	private void ToggleChangeEvent(bool isTrue)
	{
		if (plateList_ == null) {
			return;
		}
		// A toggle that arrives before the plates exist is dropped without updating isActive_,
		// which keeps the value MakeEquipmentPlate set.
		if (isActive_ == isTrue) {
			return;
		}
		isActive_ = isTrue;

		activeItem_.SetActive(isActive_);
	}

	public void SetInteractable(bool isTrue)
	{
		// The disabled tab is shown whenever the tab is not interactive.
		disTab_.SetActive( !isTrue );
		toggle_.interactable = isTrue;
		if (plateList_ == null) {
			return;
		}
		plateList_.ForEach(plate => plate.Button.interactable = isTrue);
	}

	public void SetPlateButtonAction(Action<MenuEquipmentData> action)
	{
		buttonAction_ = action;
	}

	private void PlateButtonAction(MenuEquipmentData data)
	{
		if (buttonAction_ == null)	{ return; }
		buttonAction_(data);
	}
};
