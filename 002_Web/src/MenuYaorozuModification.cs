/*
 * Builds the equipment-change screen on request and handles its buttons until the user leaves. The
 * constructor prepares the owned-equipment holder and sorts it by the saved sort type. Create
 * destroys any previous layout, instantiates the cached one, connects the auto, remove, back and
 * sort buttons, builds the tab selector, loads the character and, in the tutorial, points an arrow
 * at the auto button. Back in slot mode sets IsClose, which MenuYaorozuDetail waits on before
 * animating out and calling Destroy. PickupFittableItem filters items by element, level and
 * character restriction.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using starling;

/// <summary>
/// 前衛キャラ装備変更
/// </summary>
public class MenuYaorozuModification
{
	/// <summary>[Resources]キャッシュ用</summary>
	private CachedGameObject cacheObj_ = new CachedGameObject("UI/Equipment/Modification");

	/// <summary>表示の親</summary>
	private Transform parent_;
	/// <summary>表示のルート</summary>
	private GameObject rootObject_;
	/// <summary>表示オブジェクト</summary>
	private MenuAnimatorObject layout_;
	/// <summary>前衛の装備データ</summary>
	private MenuYaorozuEquipment yaorozuEquip_;
	/// <summary>オート装備の制御</summary>
	private MenuYaorozuModificationAuto auto_;
	/// <summary>
	/// 装備入れ替え切り替えコントローラー
	/// </summary>
	private MenuYaorozuModificationSelect select_;
	/// <summary>所持装備リスト</summary>
	private MenuEquipmentSortHolder equipmentItems_;
	/// <summary>チュートリアル制御</summary>
	private MenuYaorozuDetailTutorialControl tutorialCtrl_;
	/// <summary>チュートリアル矢印</summary>
	private MenuTutorialArrow tutorialArrow_;
	/// <summary>終了したか</summary>
	private bool isClose_;
	/// <summary>何かしらの処理中</summary>
	private bool isDoAction_;
	/// <summary>ボタン：戻る</summary>
	private ExButton backBtn_;
	/// <summary>ボタン：オート装備</summary>
	private ExButton autoBtn_;
	/// <summary>ボタン：外す</summary>
	private ExButton removeBtn_;
	/// <summary>ボタン：並び替え</summary>
	private ExButton sortBtn_;
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MenuYaorozuModification(Transform parent, MenuYaorozuDetailTutorialControl tutorialCtrl)
	{
		parent_ = parent;
		rootObject_ = null;
		isClose_ = false;
		isDoAction_ = false;
		tutorialCtrl_ = tutorialCtrl;

		equipmentItems_ = new MenuEquipmentSortHolder();
		equipmentItems_.Setup();
		// Sorting uses the sort type saved for this screen.
		equipmentItems_.SortBy(Singleton<MenuLocalDataUtility>.Instance.GetSortType(MenuLocalDataUtility.Sort.ModificationEquipment));
	}

	/// <summary>
	/// 終了したか
	/// </summary>
	public bool IsClose
	{
		get { return isClose_; }
	}
	
	/// <summary>
	/// アニメーター取得
	/// </summary>
	public MenuInOutAnimator Animator
	{
		get { return layout_.Animator; }
	}

	/// <summary>
	/// アイテムをソート中か
	/// </summary>
	public bool IsItemSorting
	{
		get { return equipmentItems_.IsSorting; }
	}

	/// <summary>
	/// 作成
	/// </summary>
	public void Create(MenuYaorozuEquipment yaorozuEquip, MenuYaorozuDetail.Mode modeId)
	{
		// Any previous layout is removed, and the close and busy flags are reset with it.
		Destroy();
		
		rootObject_ = new GameObject("ModificationRoot");
		Transform rootCacheTr = rootObject_.transform;
		rootCacheTr.SetParent(parent_);
		rootCacheTr.localPosition = Vector3.zero;
		rootCacheTr.localScale = Vector3.one;
        layout_ = new MenuAnimatorObject(rootCacheTr, cacheObj_.I, "Modification");

		// オート装備の制御と装備の外し機能の制御
		auto_ = new MenuYaorozuModificationAuto(rootCacheTr);
		Transform layoutRootTr = layout_.RootObject.transform;
		
		Transform btnRootTr = layoutRootTr.Find("Btn");

        // 強さ順
        autoBtn_ = btnRootTr.Find("BtnStrongestEquip").GetComponent<ExButton>();
        autoBtn_.onClick.AddListener(AutoButtonCallback);

		// 外す
        removeBtn_ = btnRootTr.Find("BtnRemove").GetComponent<ExButton>();
        removeBtn_.onClick.AddListener(RemoveButtonCallback);

        // 戻る
        backBtn_ = btnRootTr.Find("BtnBack").GetComponent<ExButton>();
        backBtn_.onClick.AddListener(BackButtonCallback);

		// The one-time tutorial image appears only in Default mode, and only if it has not been
		// viewed yet.
		if (modeId == MenuYaorozuDetail.Mode.Default)
		{
			MenuTutorialImage.Type id = MenuTutorialImage.Type.Modification;
			if (!Singleton<MenuLocalDataUtility>.Instance.IsViewedTutorial(id))
			{
				MenuTutorialImage tutorialImage = MenuTutorialImage.GetTutorialImage(rootObject_);
				tutorialImage.Show(id);
			}
		}

		// セレクトはデザインのレイヤーによって表示順が変わるため、動的に生成する
		select_ = new MenuYaorozuModificationSelect(layoutRootTr.Find("Tab"), modeId);
		// The selector reports mode changes so button states can follow, and asks for status
		// redraws when equipment is chosen.
		select_.RegisterSetModeAction(SetSelectModeAction);
		select_.RegisterSetupAction(SetYaorozuStatusInfo);

		Transform statusEquip = layoutRootTr.Find("StatusEquip");
		MenuClickComponent clickComp = statusEquip.gameObject.AddComponent<MenuClickComponent>();
		// Tapping the status area returns to slot selection.
		clickComp.ClickEvent = SetSelectSlotMode;

        // ソートボタン
        sortBtn_ = layoutRootTr.Find("Tab/EquipList/BtnSort").GetComponent<ExButton>();
        sortBtn_.onClick.AddListener(select_.ShowSortFilterDialog);
		// Applies the selector's starting mode to the buttons. It must run after all buttons are
		// found.
		SetSelectModeAction(select_.ModeId);

		// データ設定
		SetYaorozuData(yaorozuEquip);
		
		// チュートリアル矢印設置
		tutorialArrow_ = null;
		// When the tutorial is active, the arrow points at the auto button and back is locked
		// until auto equip is used.
		if (tutorialCtrl_.IsActive)
		{
			tutorialArrow_ = tutorialCtrl_.TutorialArrow;
			if (SetTutorialArrow(autoBtn_.transform as RectTransform))
			{
				backBtn_.interactable = false;
			}
		}
	}

	/// <summary>
	/// 破棄
	/// </summary>
	public void Destroy()
	{
		if (rootObject_ != null)
		{
			UnityEngine.Object.Destroy(rootObject_);
			rootObject_ = null;
			// The flags are reset only when a root existed.
			isClose_ = false;
			isDoAction_ = false;
		}
	}

	/// <summary>
	/// データ登録
	/// </summary>
	private void SetYaorozuData(MenuYaorozuEquipment yaorozuEquip)
	{
		yaorozuEquip_ = yaorozuEquip;

		// The owned list is rebuilt and sorted again on each call, so changes from auto equip
		// appear.
		equipmentItems_.Setup();
		equipmentItems_.SortBy(Singleton<MenuLocalDataUtility>.Instance.GetSortType(MenuLocalDataUtility.Sort.ModificationEquipment));

		select_.Setup(yaorozuEquip_, equipmentItems_);
		
		// 前衛名
		Transform layoutRootTr = layout_.RootObject.transform;
		// The character name is drawn with the shared detail helper.
		MenuYaorozuDetailSet.SetNameInfo(layoutRootTr.Find("Name"), yaorozuEquip_.YaorozuData);
	}

	/// <summary>
	/// キャラクター選択ステータス設定
	/// </summary>
	private void SetYaorozuStatusInfo(YaorozuData yaorozuData)
	{
		Transform layoutRootTr = layout_.RootObject.transform;
		MenuYaorozuDetailSet.SetStatusInfo(layoutRootTr.Find("StatusEquip/Status"), yaorozuData);
	}
	
	/// <summary>
	/// 装備可能一覧取得
	/// </summary>
	public static IEnumerable<MenuEquipmentInfo> PickupFittableItem(IEnumerable<MenuEquipmentInfo> dataList, YaorozuData yaorozuData)
	{
		// 属性が合うか条件検査
		return dataList.Where(info => CheckFittableItem(info, yaorozuData));
	}

	/// <summary>
	/// 装備可能か検査
	/// </summary>
	/// <param name="equipInfo">検査情報</param>
	/// <param name="yaorozuData">キャラクターデータ</param>
	/// <returns>装備可能か</returns>
	private static bool CheckFittableItem(MenuEquipmentInfo equipInfo, YaorozuData yaorozuData)
	{
		// Three checks run in order, and the first failure returns false.
		bool isFittable = false;

		MenuEquipmentData drawItem = equipInfo.EquipmentData;

		// 炎属性プレイヤーで氷属性アイテムを装備できないようにする
		switch (drawItem.Data.Element)
		{
		case Element.Void:
			// 空属性アイテムは全装備可
			isFittable = true;
			break;
		case Element.None:
			// 無属性アイテムは全装備可
			isFittable = true;
			break;
		default:
			// Void and None items fit any character. Any other element must equal the character's
			// element.
			isFittable = (drawItem.Data.Element == yaorozuData.Element);
			break;
		}

		if (isFittable == false)
		{
			return false;
		}
		
		// プレイヤーレベルと装備アイテムの制限レベルを比較して装備を装備可能不能にする
		isFittable = (yaorozuData.Level >= drawItem.Data.RestrictLevel);
		if (isFittable == false)
		{
			return false;
		}
		
		// 前衛制限が存在する場合比較
		if (UniqueMasterData.IsValidId(drawItem.Data.Yaorozu))
		{
			// Restricted items fit only when their id equals the character's sameYaorozuId_.
			isFittable = (drawItem.Data.Yaorozu == yaorozuData.masterData_.sameYaorozuId_);
			if (isFittable == false)
			{
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// オートボタン押下時コールバック
	/// </summary>
	private void AutoButtonCallback()
	{
		// Blocks a second press while an auto run is in progress.
		if (isDoAction_) return;
		isDoAction_ = true;
		// The coroutine lives on rootObject_, so it goes away with the layout.
		MenuCoroutineComponent component = rootObject_.AddComponent<MenuCoroutineComponent>();
		component.SetCoroutine(new MenuCoroutineFunc(AutoButtonCoroutine));
	}
	
	/// <summary>
	/// 戻るボタン押下時コールバック
	/// </summary>
	private void BackButtonCallback()
	{
		// Back is ignored while the tutorial is active.
		if (tutorialCtrl_.IsActive) return;

		switch (select_.ModeId)
		{
		// In slot mode, back closes the screen. In any other mode, it returns to slot selection.
		case MenuYaorozuModificationSelect.Mode.Slot:
			isClose_ = true;
			break;
		default:
			SetSelectSlotMode();
			break;
		}
	}

	/// <summary>
	/// 外すボタン押下時コールバック
	/// </summary>
	private void RemoveButtonCallback()
	{
		// Selecting null empties the current slot.
		select_.SetSelectEquipmentData(null);
	}
	
	/// <summary>
	/// オートボタン処理
	/// </summary>
	private IEnumerator AutoButtonCoroutine()
	{
		if (tutorialArrow_ != null)
		{
			tutorialArrow_.Hide();
		}

		autoBtn_.interactable = true;
		backBtn_.interactable = true;
		isDoAction_ = true;
		auto_.Setup(yaorozuEquip_, equipmentItems_);
		auto_.SetActive(true);
		// Waits until the auto-equip dialog closes.
		yield return new WaitWhile(() => auto_.IsActive == true);

		switch (auto_.IsSelect)
		{
		// Applying finishes the tutorial action, sets the sequence to Complete and, if an arrow
		// exists, moves it to back and disables auto.
		case MenuDialogBase.Select.Apply:
			tutorialCtrl_.ProcFinishAction();
			tutorialCtrl_.SetSequenceId(MenuYaorozuDetailTutorialControl.Sequence.Complete);
			// 最適装備決定後
			if (SetTutorialArrow(backBtn_.transform as RectTransform))
			{
				autoBtn_.interactable = false;
			}
			break;
		// Cancelling puts the arrow back on auto and keeps back locked.
		case MenuDialogBase.Select.Cancel:
			// 最適装備選択解除
			if (SetTutorialArrow(autoBtn_.transform as RectTransform))
			{
				backBtn_.interactable = false;
			}
			break;
		}

		auto_.ClearSelect();

		// The reload refreshes the list, then the busy flag is released.
		SetYaorozuData(yaorozuEquip_);
		isDoAction_ = false;
	}

	/// <summary>
	/// スロット選択に切り替え
	/// </summary>
	private void SetSelectSlotMode()
	{
		select_.SetMode(MenuYaorozuModificationSelect.Mode.Slot);
	}

	/// <summary>
	/// 選択モード切り替え通知
	/// </summary>
	private void SetSelectModeAction(MenuYaorozuModificationSelect.Mode modeId)
	{
		switch (modeId)
		{
		case MenuYaorozuModificationSelect.Mode.Slot:
			autoBtn_.interactable = true;
			sortBtn_.interactable = false;
			removeBtn_.interactable = false;
			break;
		default:
			autoBtn_.interactable = false;
			sortBtn_.interactable = true;

			{
				bool isFlag = false;
				// Remove is enabled only for a selected slot within range that holds equipment.
				// For example, SelectSlotIndex -1 leaves it disabled.
				if ((select_.SelectSlotIndex >= 0) && (select_.SelectSlotIndex < EquipmentData.MaxEquipmentCount))
				{
					isFlag = (yaorozuEquip_.EquipData[select_.SelectSlotIndex] != null);
				}
				removeBtn_.interactable = isFlag;
			}
			break;
		}
	}

	/// <summary>
	/// チュートリアル矢印設置
	/// </summary>
	private bool SetTutorialArrow(RectTransform rt)
	{
		// Returns false when no arrow exists, so callers leave button states alone.
		if (tutorialArrow_ == null) return false;

		// The arrow sits half the target's height above its pivot.
		Vector3 offset = new Vector3(0.0f, rt.sizeDelta.y * 0.5f, 0.0f);
		tutorialArrow_.Show(rt, offset);

		return true;
	}
}
