/*
 * Runs the manual equipment change screen. Slot plates show the current items, a tab control lists
 * the candidates, and an Animator moves between the slot view and the list view. Tapping a plate
 * stores its index and switches to list mode. Choosing an item starts a coroutine that may ask
 * before taking the item from another character, then sends a request with both slot ids; on
 * success it updates the holder and reruns Setup. selectIndex_ and isDoCoroutine_ stop a second
 * selection or request from starting while one is in progress.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using UniRx;

public class MenuYaorozuModificationSelect
{
	public enum Mode
	{
		Slot,
		List,
	}
	private MenuYaorozuEquipment		yaorozuEquip_;
	private MenuEquipmentSortHolder	holderData_;
	private MenuYaorozuModificationPlate[]	plate_;
	private MenuYaorozuModificationTabControl	tabCtrl_;

	private Transform	root_;
	private Animator	animator_;
	private Mode	modeId_;
	private int		selectIndex_;
	private bool	isDoCoroutine_;

	private System.Action<Mode>		modeAction_;
	private System.Action<YaorozuData>	setupAction_;
	private MenuWebUtility<Web.RequestYaorozuChangeEquipment, Web.ResponseYaorozuChangeEquipment> webOp_;

	public MenuYaorozuModificationSelect(Transform root, MenuYaorozuDetail.Mode modeId)
	{
		webOp_ = new MenuWebUtility<Web.RequestYaorozuChangeEquipment, Web.ResponseYaorozuChangeEquipment>();

		root_ = root;
		animator_ = root.GetComponent<Animator>();
		modeId_					= Mode.Slot;
		modeAction_				= null;
		setupAction_			= null;
		// -1 means that no slot is selected.
		selectIndex_			= -1;
		isDoCoroutine_			= false;

		yaorozuEquip_	= null;
		holderData_		= null;

		plate_ = new MenuYaorozuModificationPlate[EquipmentData.MaxEquipmentCount];

		for (int i = 0; i < plate_.Length; ++i) {
			string path = string.Format("Equip{0:00}/PosEquipUnit", i + 1);
			Transform root1 = root.Find(path);
			plate_[i] = new MenuYaorozuModificationPlate(root1, i);
			plate_[i].SetButtonAction(PlateButtonCallback);
			// In tutorial mode the plates are made non-interactive.
			plate_[i].SetInteractableWithoutDisabled( modeId != MenuYaorozuDetail.Mode.Tutorial );
		}

		tabCtrl_ = new MenuYaorozuModificationTabControl( root.Find("EquipList") );
	}

	public Mode ModeId	{ get { return modeId_; } }
	public int	SelectSlotIndex { get { return selectIndex_; } }

	public void Setup(MenuYaorozuEquipment yaorozuEquip, MenuEquipmentSortHolder holderData)
	{
		yaorozuEquip_	= yaorozuEquip;
		holderData_		= holderData;

		MenuEquipmentData[] tmp = yaorozuEquip_.EquipData;
		for (int i = 0; i < tmp.Length; ++i) {
			plate_[i].SetEquipmentData(tmp[i]);
		}

		// The tab control builds its tabs only on its first Setup and later only refreshes them.
		// Item choices come back through SetSelectEquipmentData.
		tabCtrl_.Setup( yaorozuEquip_, holderData_, SetSelectEquipmentData );

		if (setupAction_ != null) {
			setupAction_(yaorozuEquip_.YaorozuData);
		}
	}

	private void PlateButtonCallback(int index)
	{
		// Only one slot can be open at a time; further taps are ignored until SetMode(Slot) resets
		// the index to -1.
		if (selectIndex_ >= 0) {
			return;
		}
		selectIndex_ = index;

		SetMode(Mode.List);
	}

	public void SetMode(Mode modeId)
	{
		// The trigger name uses the 1-based slot: slot 0 fires "01In" on entering the list and
		// "01Out" on leaving it. The index is reset only after the Out name has been built.
		if (selectIndex_ < 0) {
			return;
		}
		//なんかだめだったので、ベタで記述
		string	inOut	= string.Empty;
		modeId_ = modeId;
		switch (modeId) {
		case Mode.Slot:		inOut = string.Format("{0:00}Out", selectIndex_ + 1);
			this.selectIndex_ = -1;
			break;
		default:			inOut = string.Format("{0:00}In", selectIndex_ + 1);	break;
		}
		animator_.SetTrigger(inOut);

		// Plates accept taps only in slot mode, and tabs only in list mode.
		foreach (var plate in plate_) {
			plate.SetInteractable( modeId_ == Mode.Slot );
		}
		tabCtrl_.SetInteractable(modeId_ != Mode.Slot);

		if (modeAction_ != null) {
			modeAction_(modeId_);
		}
	}

	public void	RegisterSetModeAction(System.Action<Mode> action)
	{
		modeAction_ = action;
	}

	public void RegisterSetupAction(System.Action<YaorozuData> action)
	{
		setupAction_ = action;
	}

	public void SetSelectEquipmentData(MenuEquipmentData data)
	{
		// A choice is ignored unless the screen is in list mode with a slot selected, the
		// sort/filter dialog is closed and no request is running.
		if (modeId_ == Mode.Slot) {
			return;
		}
		if (selectIndex_ < 0) {
			return;
		}
		if (tabCtrl_.IsShowSortFilterDialog) {
			return;
		}
		if (isDoCoroutine_) {
			return;
		}
		isDoCoroutine_ = true;

		MenuCoroutineComponent	cc = root_.gameObject.AddComponent<MenuCoroutineComponent>();
		// The slot index is captured now, so the coroutine works on the slot that was open at the
		// time of the choice.
		cc.SetCoroutine(new MenuCoroutineFunc<int, MenuEquipmentData>(SetSelectEquipmentDataCoroutine, selectIndex_, data));
	}

	private IEnumerator SetSelectEquipmentDataCoroutine(int index, MenuEquipmentData data)
	{
		//開始
		isDoCoroutine_ = true;

		//装備変更、計上処理
		int equipUniqueId = 0;
		var yaorozuData = yaorozuEquip_.YaorozuData;

		//他の妖怪が装備している装備を装備しようとしていないか確認する
		if (null != data) {
			// Null data means the slot is being emptied, so its id stays 0.
			equipUniqueId = data.Data.UniqueId;

			//使用者の有無を確認する
			if (UniqueMasterData.IsValidId(data.Data.UserMasterId)  &&  yaorozuData.MasterId != data.Data.UserMasterId ) {

				// The confirmation appears only when the item belongs to another character that
				// exists in the user's list. An answer of 0 aborts and releases the coroutine
				// flag.
				MenuCharacterData findData = LoadUserData.User.YaorozuList.GetItemOrDefault(data.Data.UserMasterId);

				if (findData != null) {
					//入れ変えますか？
					string title	= MixedTextMasterData.GetValue("MenuEquipmentOtherEquipingTitle");
					string message	= string.Format(MixedTextMasterData.GetValue("MenuEquipmentOtherEquipingMsg"), findData.Data.Name );
					int selectNum = 0;
					yield return MenuCommonDialog.ShowYesNoDialog(title, message, (int num) => { selectNum = num; } );

					if (selectNum == 0) {
						isDoCoroutine_ = false;
						yield break;
					}
				}
			}
		}

		// Both ids are built from the current status, skipping the chosen item in its old slot so
		// it cannot be sent twice, and then the target slot is overwritten. Example: status {A, B}
		// with B chosen for slot 0 gives {A, 0}, which then becomes {B, 0}.
		int[] ids = new int[2];
		for (int i = 0; i < ids.Length; ++i) {
			EquipmentData oldEquipment = yaorozuData.EquipmentStatus[i];
			if (oldEquipment == null)	{ continue; }
			if (oldEquipment.UniqueId == equipUniqueId)	{ continue; }

			ids[i] = oldEquipment.UniqueId;
		}
		ids[index] = equipUniqueId;

		//サーバに送信する
		//REQ
		var request = new Web.RequestYaorozuChangeEquipment() {
			target_yaorozu_id	= yaorozuData.MasterId,
			equipment1_id	= ids[0],
			equipment2_id	= ids[1],
		};
		yield return webOp_.ExecuteCoroutine(request);

		// On success the slot is updated and Setup refreshes the plates and tabs. SetMode(Slot)
		// runs for every result, so the view always returns to the slots.
		if (webOp_.Result == MenuWebUtility<Web.RequestYaorozuChangeEquipment, Web.ResponseYaorozuChangeEquipment>.ResultId.Complete) {
			//番人に装備をつける
			yaorozuEquip_.SetEquipmentData(index, data);
			Setup( yaorozuEquip_, holderData_ );
		}
		SetMode(Mode.Slot);

		isDoCoroutine_ = false;
	}

	public void ShowSortFilterDialog()
	{
		// The sort/filter dialog is not opened while a change request is running.
		if (isDoCoroutine_)	{ return; }

		tabCtrl_.ShowSortFilterDialog();
	}
};
