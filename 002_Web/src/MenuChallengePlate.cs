/*
 * Builds one challenge plate from the ChallengePlate prefab. The constructor creates the plate
 * inactive and without a parent. It hands Setup, with the master data and progress, to a
 * MenuCoroutineComponent on the plate. Setup fills the title, received icon, condition and
 * progress, reward item and remaining time, then sets IsSetup. The owner attaches or detaches the
 * plate with SetParent, shows it with SetActive, hooks taps with RegisterAction and removes it
 * with Destroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Web;


/// <summary>
/// プレート.
/// </summary>
public class MenuChallengePlate
{
	private MenuInstantiateObject instObj_;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public MenuChallengePlate(ChallengeMasterData masterData, int progress, string name, Vector2 size, bool isReach)
	{
		// With a null parent, the plate stays detached until SetParent is called.
		instObj_ = new MenuInstantiateObject(null, cacheObj_.I, name, size);
		instObj_.IsActive = false;

		this.IsSetup = false;
		this.IsReach = isReach;

		item_ = null;

		MenuCoroutineComponent component = instObj_.GetObject().AddComponent<MenuCoroutineComponent>();
		component.SetCoroutine(new MenuCoroutineFunc<ChallengeMasterData, int>(this.Setup, masterData, progress));
	}

	/// <summary>
	/// セットアップされてるか.
	/// </summary>
	public bool IsSetup
	{
		get;
		private set;
	}

	/// <summary>
	/// 達成しているか.
	/// </summary>
	public bool IsReach
	{
		get;
		private set;
	}

	/// <summary>
	/// アクティブ判定.
	/// </summary>
	public bool IsActive
	{
		get { return instObj_.IsActive; }
	}

	private IEnumerator Setup(ChallengeMasterData masterData, int progress)
	{
		// 内容を埋める
		var root = instObj_.GetObject().transform.Find("Normal");

		// チャレンジ名
		var title = root.Find("TextTitle").GetComponent<TextMeshProUGUI>();
		title.text = masterData.title_;
		title.enableWordWrapping = true;

		// アイコン差し替え
		var temporary = root.Find("IconExtraordinary").gameObject;
		// The IconExtraordinary icon is hidden on every plate.
		temporary.SetActive(false);

		var reached = root.Find("IconReceived").gameObject;
		// The received icon follows the isReach flag passed to the constructor, not the
		// challenge's clear state.
		reached.SetActive(this.IsReach);

		// 達成状況
		this.SetAchievement(root.Find("AchievementGroup"), masterData, progress);

		// 報酬
		this.SetCompensation(root.Find("CompensationGroup"), masterData);

		// 終了までの残り日数
		this.SetRestCount(root.Find("RestCount"), masterData);

		this.IsSetup = true;
		yield return null;
	}
	// 達成状況
	private void SetAchievement(Transform root, ChallengeMasterData masterData, int progress)
	{
		// 達成条件
		var cond = root.Find("ConditionGroup/TextCondition").GetComponent<TextMeshProUGUI>();
		cond.text = masterData.clearConditionDescription_;

		// 進捗
		var situ = root.Find("SituationGroup/Situation");
		var valCurrent = situ.Find("valCurrent").GetComponent<TextMeshProUGUI>();
		var valMax = situ.Find("valMax").GetComponent<TextMeshProUGUI>();
		// Shown as two separate numbers. For example, progress 3 with a clear value of 10 gives
		// valCurrent "3" and valMax "10".
		valCurrent.text = progress.ToString();
		valMax.text = masterData.clearConditionValue_.ToString();
	}
	// 報酬
	private void SetCompensation(Transform root, ChallengeMasterData masterData)
	{
		var icon = root.Find("PosIcon") as RectTransform;
		var inf = new ItemInfo
		{
			item_type = masterData.itemType_.ToString(),
			item_id = masterData.itemId_,
			item_num = masterData.itemNum_,
		};
		var savingInfo = new MenuGiftItem.ItemInfo(inf);

		item_ = new MenuGiftItem(icon);
		item_.Setup(savingInfo);

		var count = root.Find("CountGroup");
		// The count row is shown only when the gift item reports that it uses a count.
		count.gameObject.SetActive(item_.IsUseCount);

		var disp = count.Find("Val").GetComponent<TextMeshProUGUI>();
		disp.text = item_.Info.Num.ToString();
	}
	// 終了までの残り日数
	private void SetRestCount(Transform root, ChallengeMasterData masterData)
	{
		// limit stays null when there is no valid end date and the challenge is not Routine.
		SerializableDateTime limit = null;
		if (masterData != null) {
			if (masterData.endDate_.IsValid) {
				limit = masterData.endDate_;
			} else if (masterData.category_ == ChallengeCategory.Routine) {
				// A Routine challenge without an end date expires one day after a base time. The
				// base is midnight today by default, or MenuManager's date-updated time when
				// MenuManager is valid. For example, if that call returns 05:00 today, the limit
				// is 05:00 tomorrow.
				DateTime limitDateTime = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
				if (SingletonBehaviour<MenuManager>.IsValid) {
					limitDateTime = SingletonBehaviour<MenuManager>.Instance.SettingData.GetDateUpdatedTime();
				}
				limitDateTime = limitDateTime.AddDays(1.0);
				limit = new SerializableDateTime(limitDateTime);
			}
		}
		MenuQuestPlate.SetTimeLeft(root, limit);
	}

	public void SetParent(Transform parent)
	{
		instObj_.Parent = parent;
	}

	public void SetActive(bool isActive)
	{
		instObj_.IsActive = isActive;
	}

	/// <summary>
	/// デストロイ.
	/// </summary>
	public void Destroy()
	{
		// After the first call instObj_ is null, so later calls return at once.
		if (instObj_ == null) {
			return;
		}

		if (instObj_.RootObject == null) {
			return;
		}

		UnityEngine.Object.Destroy(instObj_.RootObject);
		instObj_ = null;
	}

	public void RegisterAction(Action<MenuChallengeParam> action, MenuChallengeParam param)
	{
		Button btn = instObj_.GetObject().GetComponent<Button>();
		// Each call adds another listener. The captured param is passed to action on every tap.
		btn.onClick.AddListener(() => { action.Invoke(param); });
	}

	private MenuGiftItem item_;
	private starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/Challenge/Parts/ChallengePlate");
}
