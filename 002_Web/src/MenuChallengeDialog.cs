/*
 * Shows the details of a single challenge in a popup. The constructor builds a fully transparent,
 * screen-sized panel and creates the dialog prefab under MenuRoot.HeaderFooter. It then keeps
 * references to the dialog's icons and text fields. Setup fills those fields and opens the dialog.
 * The close button or SetActive(false) plays the out animation and hides the panel, so the panel
 * is active exactly while the dialog is shown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


/// <summary>
/// チャレンジ達成時のボーナスのダイアログ表示.
/// </summary>
public class MenuChallengeDialog
{
	private MenuAnimatorObject animObj_;

	private MenuPanelObject panelObj_;
	private GameObject special_;
	private GameObject status_;
	private TextMeshProUGUI content_;
	private TextMeshProUGUI reward_;
	private TextMeshProUGUI title_;

	private starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/Challenge/DialogChallengeAchievement");

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public MenuChallengeDialog(Transform parent)
	{
		// Alpha is 0, so the panel is never visible. It starts inactive and is only switched on by
		// SetActive(true).
		panelObj_ = new MenuPanelObject(parent, "Tapguard", new Vector3(0, 0, 0), new Vector2(Screen.width, Screen.height), new Color(0, 0, 0, 0.0f));
		panelObj_.Object.SetActive(false);

		animObj_ = new MenuAnimatorObject(MenuRoot.HeaderFooter.transform, cacheObj_.I, "DialogChallengeAchievement");

		// The dialog root is registered with a beholder added to parent, because the dialog is
		// created under MenuRoot.HeaderFooter instead of under parent.
		MenuDestroyBeholder beholder = parent.gameObject.AddComponent<MenuDestroyBeholder>();
		beholder.RegisterObject(animObj_.RootObject);

		Transform content = animObj_.RootObject.transform.Find("ContentSpace");
		special_ = content.Find("SpecialIcon").gameObject;
		status_ = content.Find("ClearIcon").gameObject;
		content_ = content.Find("QuestContentText").GetComponent<TextMeshProUGUI>();
		reward_ = content.Find("RewardsText").GetComponent<TextMeshProUGUI>();
		title_ = animObj_.RootObject.transform.Find("Dialog/HeaderSpace/TitleName/TextTitle")
			.GetComponent<TextMeshProUGUI>();

		var foot = animObj_.RootObject.transform.Find("Dialog/FooterSpace/BtnSpace");
		var close = foot.Find("LayoutItem/BtnApply").GetComponent<Button>();
		// Closing goes through SetActive(false), so the panel is hidden together with the out
		// animation.
		close.onClick.AddListener(() => { this.SetActive(false); });
	}

	/// <summary>
	/// セットアップ.
	/// </summary>
	public void Setup(string title, string message, string reward, bool isSpecial, bool isClear)
	{
		special_.SetActive(isSpecial);
		status_.SetActive(isClear);

		content_.text = message;
		reward_.text = reward;
		title_.text = title;

		this.SetActive(true);
	}

	public void SetActive(bool isActive)
	{
		if (isActive) {
			animObj_.Animator.In();
			panelObj_.Object.SetActive(true);
		} else {
			animObj_.Animator.Out();
			panelObj_.Object.SetActive(false);
		}
	}
}
