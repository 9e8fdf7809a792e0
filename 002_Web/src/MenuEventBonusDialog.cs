/*
 * Singleton dialog that lists an event's bonuses. Start creates the dialog prefab under
 * MenuRoot.HeaderFooter at zero scale and wires its close and gacha buttons. Callers supply the
 * event master data, and optionally the point image, before calling Show. If the event has a bonus
 * list, Show runs the bonus coroutine: it fills character icons, the total point-up percentage and
 * the material bonus, plays the in animation and waits until the close button clears isShowing_.
 * Otherwise Show opens a plain OK dialog. isShowing_ is the shared flag that blocks re-entry and
 * ends the wait.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// イベントボーナス一覧ダイアログ.
/// </summary>
public class MenuEventBonusDialog : SingletonBehaviour<MenuEventBonusDialog>
{
	/// <summary>
	/// 実態.
	/// </summary>
	public bool IsShowing { get { return this.isShowing_; } }

	private MenuAnimatorObject animObj_;

	private EventMasterData masterData_;
	private MenuImageHolderData imageData_;

	private bool isShowing_;

	private starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/Event/EventBonusDialog");

	private void Start()
	{
		// A separate child object holds the beholder. The dialog root is registered with it
		// because the dialog is created under HeaderFooter, not under this object.
		var group = new GameObject("DialogDestroyBeholder");
		group.transform.SetParent(transform);

		var beholder = group.AddComponent<MenuDestroyBeholder>();

		this.animObj_ = new MenuAnimatorObject(MenuRoot.HeaderFooter.transform, this.cacheObj_.I, "EventBonusDialog");
		this.isShowing_ = false;

		beholder.RegisterObject(this.animObj_.RootObject);

		var dialog = this.animObj_.RootObject.transform;
		// Scaled to zero at start so the dialog cannot be seen before it is shown.
		dialog.localScale = Vector3.zero;

		var button = dialog.Find("Dialog/FooterSpace/BtnSpace/LayoutItem/BtnApply").GetComponent<ExButton>();
		// The close button only clears the flag. ShowBonusCoroutine then sees it, plays Out and
		// destroys the backdrop panel.
		button.onClick.AddListener(() => { this.isShowing_ = false; });

		var gacha = dialog.Find("ContentSpace/BtnGacha").GetComponent<ExButton>();
		gacha.onClick.AddListener(this.GotoGacha);
	}

	/// <summary>
	/// セットMasterデータ.
	/// </summary>
	public void SetMasterData(EventMasterData masterData)
	{
		this.masterData_ = masterData;
	}

	/// <summary>
	/// セットイメージデータ.
	/// </summary>
	public void SetImageHolderData(MenuImageHolderData imageData)
	{
		this.imageData_ = imageData;
	}

	/// <summary>
	/// ボーナスダイアログを表示.
	/// </summary>
	public void Show()
	{
		// Show does nothing until SetMasterData has been called, and does nothing while a dialog
		// is already up.
		if (this.masterData_ == null) {
			return;
		}
		if (this.isShowing_) {
			return;
		}

		this.isShowing_ = true;
		// Moved to the last sibling so it draws above the other HeaderFooter children.
		this.animObj_.RootObject.transform.SetAsLastSibling();

		var bonusList = Singleton<EventBonusBundle>.Instance.GetMasterList(this.masterData_.id_);

		if (bonusList != null) {
			StartCoroutine(this.ShowBonusCoroutine(bonusList));
		} else {
			StartCoroutine(this.ShowEmptyBonusCoroutine());
		}
	}

	/// <summary>
	/// ボーナスダイアログを表示.
	/// </summary>
	public IEnumerator ShowBonusCoroutine(EventBonusMasterList bonusList)
	{
		this.isShowing_ = true;

		var panel = new MenuPanelObject(this.animObj_.RootObject.transform,
			"PanelObject", Vector3.zero, new Vector2(Screen.width, Screen.height),
			MenuPanelObject.BlackTranslucent());
		// Made the first sibling so the translucent backdrop sits behind the dialog content.
		panel.Object.transform.SetAsFirstSibling();

		var chList = bonusList.GetBonusCharacterInfo();
		var root = animObj_.RootObject.transform.Find("ContentSpace");

		// やおよろアイコン
		var iconRoot = root.Find("IconYaoyorozu");
		// Each child is one icon slot, and slots beyond the number of bonus characters are hidden.
		// For example, 5 slots and 3 characters show slots 0 to 2 and hide slots 3 and 4.
		for (int i = 0; i < iconRoot.childCount; ++i) {
			var child = iconRoot.GetChild(i);
			bool isDisp = (i < chList.Count);
			child.gameObject.SetActive(isDisp);

			if (isDisp) {
				EventBonusCharacterInfo input = chList[i];
				var master = MenuResidentData.YaorozuMaster.Get(input.YaorozuMasterId);

				var text = child.Find("PointVal").GetComponent<TextMeshProUGUI>();
				text.text = input.PointUpPer.ToString();
				text.color = Color.white;

				var plus = text.transform.Find("+").GetComponent<TextMeshProUGUI>();
				plus.color = Color.white;

				var per = text.transform.Find("%").GetComponent<TextMeshProUGUI>();
				per.color = Color.white;

				var charImage = child.Find("CharaIcon").GetComponent<ExButton>();

				// A character whose bonus is not valid is greyed out: its texts turn gray and its
				// icon button is made non-interactable.
				CharaIconUtility.SetInteractableWithoutDisabled(charImage.transform, !input.IsValid);

				if (!input.IsValid) {
					text.color = Color.gray;
					plus.color = Color.gray;
					per.color = Color.gray;

					charImage.interactable = false;
				}

				StartCoroutine(MenuIconSetUtility.SetIconAsync(charImage.transform, new YaorozuData(master, null)));
			}
		}

		// ポイントアップ値
		{
			var pRoot = root.Find("PointVal");

			var name = pRoot.Find("PointName").GetComponent<TextMeshProUGUI>();
			var icon = pRoot.Find("IconPoint").GetComponent<Image>();
			// Without image data, the point icon sprite is set to null.
			var spr = (imageData_ != null) ? imageData_.Image : null;

			name.text = masterData_.eventPointName_;
			icon.sprite = spr;

			var pText = pRoot.GetComponent<TextMeshProUGUI>();
			int total = bonusList.GetTotalPointUpPercent();
			pText.text = total.ToString();
		}

		// 素材
		var materialList = bonusList.GetMaterialIdList();
		// Only the first material id is used. FirstOrDefault gives 0 for an empty list, and the
		// material section is filled only when IsValidId accepts the id.
		int materialId = materialList.FirstOrDefault();
		if (UniqueMasterData.IsValidId(materialId)) {
			var materialData = MaterialMasterData.Load(materialId);
			var addValue = bonusList.GetMaterialAddValue(materialId);

			var valText = root.Find("MaterialVal").GetComponent<TextMeshProUGUI>();
			valText.text = addValue.ToString();

			var nameText = valText.transform.Find("MaterialName").GetComponent<TextMeshProUGUI>();
			nameText.text = materialData.materialName_;

			var imageHold = Singleton<MenuImageManager>.Instance.GetIconMaterial(materialData.iconName_, MenuImageLoadType.Sync);
			// Waits until the icon image has been set before its sprite is assigned.
			if (!imageHold.IsSetImage) {
				yield return new WaitUntil(() => {
					return imageHold.IsSetImage;
				});
			}

			var iconImage = valText.transform.Find("IconMAterial").GetComponent<Image>();
			iconImage.sprite = imageHold.Image;
		}

		// 表示開始
		this.animObj_.Animator.In();

		// Stays here until the close button clears isShowing_.
		yield return new WaitWhile(() => {
			return this.isShowing_;
		});

		// 表示終了
		this.animObj_.Animator.Out();
		this.isShowing_ = false;

		// The backdrop is created for each showing and destroyed here, so every Show builds a new
		// one.
		Destroy(panel.Object);
	}

	/// <summary>
	/// イベントボーナスが存在しない旨のダイアログ表示.
	/// </summary>
	public IEnumerator ShowEmptyBonusCoroutine()
	{
		// The flag stays set while the OK dialog is open, so Show ignores calls until it returns.
		this.isShowing_ = true;
		string title = MixedTextMasterData.GetValue("MenuEventLandingBonus");
		string message = MixedTextMasterData.GetValue("MenuEventLandingBonusNotExist");
		yield return MenuCommonDialog.ShowOkDialog(title, message);
		this.isShowing_ = false;
	}
	/// <summary>
	/// ガチャシーンにジャンプするための関数.
	/// </summary>
	private void GotoGacha()
	{
		MenuManager.LoadStart(MenuManager.Scene.Gacha);
	}
}
