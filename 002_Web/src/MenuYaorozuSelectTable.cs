/*
 * Table variant for picking one entry. Update enables the OK button once an entry is selected.
 * SetSelectPartyIndex marks which icons belong to a given party by running a coroutine on the
 * layout object. That coroutine waits for setup, then turns each icon's mode marker on when its
 * master id appears in the party's list. A flag drops further calls while one run is pending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuYaorozuSelectTable : MenuYaorozuTableBase {
	private MenuYaorozuSortHolder holder_;

	/// <summary>
	/// Set while the party-marking coroutine is pending, so any call made during that time is
	/// ignored rather than queued.
	/// </summary>
	private bool isDoCoroutine_;

	public MenuYaorozuSelectTable(Transform root, MenuYaorozuSortHolder holder, MenuProperty.SortType sortType, System.Action<MenuProperty.SortType> setSaveData, System.Action<MenuYaorozuInfo> addFunc = null){
		holder_ = holder;
		Initialize(root, holder, sortType, setSaveData, addFunc);
		
		Control.Layout.name = "MenuYaorozuSelectTable";

		isDoCoroutine_ = false;
	}

	public sealed override void Update() {

		// Runs every frame, so OK is set again on each frame for as long as a selection exists.
		if (Control.SelectInfo != null) {
			BtnCtrl.SetOk();
		}
	}
	
	public void ClearSelect() {
		BtnCtrl.ClearSelect();
	}
	
	public void SetSelectPartyIndex(int selectPartyIndex) {
		if (isDoCoroutine_) {
			return;
		}
		
		isDoCoroutine_ = true;
		var coroutine = Control.Layout.AddComponent<MenuCoroutineComponent>();
		coroutine.SetCoroutine(new MenuCoroutineFunc<int>(SetSelectPartyIndexCoroutine, selectPartyIndex));
	}

	private IEnumerator SetSelectPartyIndexCoroutine(int selectPartyIndex) {
		if (Control.IsSetup == false) {
			yield return new WaitUntil(() => Control.IsSetup);
		}
		PartyData partyData = null;
		// A negative index leaves partyData null, so every index stays -1 and all mode markers are
		// turned off.
		if (0 <= selectPartyIndex) {
			partyData = LoadUserData.User.PartyList[selectPartyIndex];
		}

		holder_.Holder.DataList.ForEach(data => {
			var index = -1;
			if (partyData != null) {
				index = partyData.YaorozuList.FindIndex(yaorozuData => {
					if (yaorozuData == null) {
						return false;
					}
					return yaorozuData.Data.MasterId == data.Data.Data.MasterId;
				});
			}

			var control = data.AttachObject.GetComponent<MenuYaorozuTableInfoControl>();
			control.GetModeInfo().SetActive(0 <= index);
		});
		isDoCoroutine_ = false;
	}
}
