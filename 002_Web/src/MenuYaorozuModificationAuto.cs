/*
 * Proposes the strongest equipment for a character and applies it on confirmation. Setup first
 * detaches the character's current items locally. It then gathers unused, fittable items from
 * every category the character may equip, sorts them with the auto sort and puts the top entries
 * on the slot plates. Apply sends both plate ids in one change request; on success the ids are
 * written into the equipment holder, and on failure the detached items get the character's id
 * back. Cancel does the same restore without a request. isDoAction_ keeps setup, apply and cancel
 * from overlapping.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class MenuYaorozuModificationAuto : MenuDialogBase
{
	/// <summary>
	/// Cached dialog prefab, handed to Initialize as the root of this dialog.
	/// </summary>
	private starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/Equipment/StrongestEquipDialog");
	private MenuYaorozuEquipment	yaorozuEquip_;
	private MenuSortableData<MenuEquipmentInfo>	holder_;
	private MenuYaorozuModificationPlate[]	plate_;
	private bool	isDoAction_;
	private MenuWebUtility<Web.RequestYaorozuChangeEquipment, Web.ResponseYaorozuChangeEquipment> webOp_;

	public MenuYaorozuModificationAuto(Transform parent) : base(parent)
	{
Initialize( cacheObj_.I );
		RootObject.name = "StrongestEquipDialog";

		yaorozuEquip_	= null;
		webOp_ = new MenuWebUtility<Web.RequestYaorozuChangeEquipment, Web.ResponseYaorozuChangeEquipment>();

		// One plate per equipment slot. Paths are 1-based, so i = 0 finds
		// "ContentSpace/PosEquipUnit01".
		plate_ = new MenuYaorozuModificationPlate[EquipmentData.MaxEquipmentCount];
		for (int i = 0; i < plate_.Length; ++i) {
			string path = string.Format("ContentSpace/PosEquipUnit{0:00}", i + 1);
			Transform root = RootObject.transform.Find(path);
			// Plates here only display results, so they are made non-interactive, and with false
			// the "Disabled/Base" overlay is hidden too.
			plate_[i] = new MenuYaorozuModificationPlate(root, i);
			//解除不可
			plate_[i].SetInteractableWithoutDisabled(false);
		}

		holder_ = new MenuSortableData<MenuEquipmentInfo>();

		isDoAction_ = false;

		//決定ボタン
		ApplyEvent.AddListener(AddApplyEventCallback);
		//戻るボタン
		CancelEvent.AddListener(AddCancelEventCallback);
	}

	public void Setup(MenuYaorozuEquipment yaorozuEquip, MenuEquipmentSortHolder holderData)
	{
		// Ignored while another action runs; SetupCoroutine clears the flag when it finishes.
		if (isDoAction_)	{ return; }
		isDoAction_ = true;

		yaorozuEquip_	= yaorozuEquip;

		var cc = RootObject.AddComponent<MenuCoroutineComponent>();
		cc.SetCoroutine(new MenuCoroutineFunc<MenuEquipmentSortHolder>(SetupCoroutine, holderData));
	}

	private IEnumerator SetupCoroutine(MenuEquipmentSortHolder holderData)
	{
		isDoAction_ = true;

		//装備解除する
		YaorozuData yaorozuData = yaorozuEquip_.YaorozuData;
		foreach (var eq in yaorozuData.EquipmentStatus) {
			if (eq == null)				{ continue; }
			// A user id of 0 detaches each current item locally. Apply or cancel later gives the
			// items back the character id if the change is not stored.
			eq.SetUserYaorozuMasterId(0);
		}

		//装備できるやつ以外は除外する
		holder_.DataList.Clear();

		foreach (var categoryId in holderData.Keys) {
			//装備できないカテゴリは除外
			if (!MenuCharacterData.CheckEquipmentCategory(yaorozuData, categoryId)) {
				continue;
			}
			//装備できないものは除外
			var categoryData		= holderData.GetCategoryData(categoryId);
			var filteredCategoryData= MenuYaorozuModification.PickupFittableItem(categoryData, yaorozuData);

			//すでに装備しているものを除外
			holder_.DataList.AddRange(filteredCategoryData);
			// RemoveAll runs over the whole list after each category is appended, so items already
			// in use are dropped from every category gathered so far.
			holder_.DataList.RemoveAll(info => info.EquipmentData.Data.InUse);
		}

		holder_.SetSort(MenuEquipmentSortHolder.SortByAuto);
		holder_.Sort();

		//最強装備
		MenuEquipmentData[] tmps = new MenuEquipmentData[2];
		// Takes the best entries in sorted order, bounded by both the plate count and the
		// candidate count. For example, with one candidate tmps becomes {best, null}, and the
		// second plate then shows its empty state.
		for (int i = 0; i < plate_.Length  &&  i < holder_.DataList.Count; ++i) {
			tmps[i] = holder_.DataList[i].EquipmentData;
		}

		//装備設定
		for (int i = 0; i < plate_.Length; ++i) {
			plate_[i].SetEquipmentData(tmps[i]);
		}

		isDoAction_ = false;
		yield return null;
	}

	private void AddApplyEventCallback()
	{
		if (isDoAction_)	{ return; }
		isDoAction_ = true;

		MenuCoroutineComponent cc = RootObject.AddComponent<MenuCoroutineComponent>();
		cc.SetCoroutine(new MenuCoroutineFunc(AddApplyEventCoroutine));
	}

	private IEnumerator AddApplyEventCoroutine()
	{
		isDoAction_ = true;


		//サーバに送信する
		YaorozuData yaorozuData = yaorozuEquip_.YaorozuData;
		//REQ
		var request = new Web.RequestYaorozuChangeEquipment() {
			target_yaorozu_id	= yaorozuData.MasterId,
			equipment1_id	= plate_[0].EquipData != null ? plate_[0].EquipData.Data.UniqueId : 0,
			equipment2_id	= plate_[1].EquipData != null ? plate_[1].EquipData.Data.UniqueId : 0,
		};
		// A plate without data is sent as id 0. The coroutine waits here until the request has
		// finished.
		yield return webOp_.ExecuteCoroutine(request);

		// On success each slot of the holder takes its plate's data, and BindCommand is run on the
		// character data.
		if (webOp_.Result == MenuWebUtility<Web.RequestYaorozuChangeEquipment, Web.ResponseYaorozuChangeEquipment>.ResultId.Complete) {
			for (int i = 0; i < EquipmentData.MaxEquipmentCount; ++i) {
				yaorozuEquip_.SetEquipmentData(i, plate_[i].EquipData );
			}
			yaorozuEquip_.YaorozuData.BindCommand();
		} else {
			// Any other result undoes the detach from SetupCoroutine for items that still carry a
			// valid id.
			foreach (var eq in yaorozuData.EquipmentStatus) {
				if (eq == null)						{ continue; }
				if (!UniqueMasterData.IsValidId(eq.MasterId))	{ continue; }
				eq.SetUserYaorozuMasterId( yaorozuData.MasterId );
			}
		}
		// The dialog closes even when the request fails, and the local release from setup is
		// undone in that case.
		SetActive(false);

		// Cleared only after the dialog is hidden, so no second apply can start while the request
		// is pending.
		isDoAction_ = false;
	}

	private void AddCancelEventCallback()
	{
		if (isDoAction_)	{ return; }
		isDoAction_ = true;

		// Cancel restores the character id on every item with a valid id, which reverses the
		// detach done in setup, and then closes the dialog synchronously.
		YaorozuData yaorozuData = yaorozuEquip_.YaorozuData;

		//ここで、つけかえる前に戻す
		foreach (var eq in yaorozuData.EquipmentStatus) {
			if (eq == null)						{ continue; }
			if (!UniqueMasterData.IsValidId(eq.MasterId))	{ continue; }
			eq.SetUserYaorozuMasterId( yaorozuData.MasterId );
		}

		SetActive(false);
		isDoAction_ = false;
	}
};
