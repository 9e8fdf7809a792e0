/*
 * Drives the event top screen. The constructor takes the cached EventTop object, attaches the
 * bonus and grace dialog components, collects the character slots and wires every button. Setup
 * then binds one event's master data and starts a coroutine that fills in the banner, period,
 * points and next-reward preview. The story and single-quest buttons read the event data, so Setup
 * must run before they are used. The isShowDialog_ flag keeps dialogs and scene changes from
 * overlapping, and isToReward_ records a reward request that the owner reads through IsToReward
 * and resets with ClearToReward.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using starling;

public class MenuEventTop : MenuEventBase
{
	private MenuEventData eventData_ = null;
	private MenuEventRewardList rewardList_ = null;
	private MenuEventRewardNextPlate nextPlate_ = null;
	private MenuEventLikabilityLayout likableLayout_ = null;
	private string btnStoryText_;
	private bool isToReward_ = false;
	private bool isShowDialog_ = false;

	private MenuEventBonusDialog bonusDialog_ = null;
	private MenuEventGraceDialog graceDialog_ = null;

	private MenuImageHolderData imageHolder_ = null;

	CachedGameObject cacheObj_ = new CachedGameObject("UI/Event/EventTop");

	public MenuEventTop(Transform parent, Action callback) : base(callback)
	{
		base.Initialize(parent, this.cacheObj_.I, "EventTop");

		Milestone.Title.text = string.Empty;
		this.eventData_ = null;
		this.ClearToReward();

		var root = base.AnimatorObject.RootObject.transform;

		this.bonusDialog_ = base.AnimatorObject.RootObject.AddComponent<MenuEventBonusDialog>();
		this.graceDialog_ = base.AnimatorObject.RootObject.AddComponent<MenuEventGraceDialog>();
		this.imageHolder_ = null;

		// 次の報酬プレート
		this.nextPlate_ = new MenuEventRewardNextPlate(root.Find("PosNextReward"));

		// ストーリーボタン
		TextMeshProUGUI btnStoryText = root.Find("BtnStory/Normal/Text").GetComponent<TextMeshProUGUI>();
		// The prefab's label text is kept and later used as the story dialog's title.
		this.btnStoryText_ = btnStoryText.text;
		ExButton btnStory = root.Find("BtnStory").GetComponent<ExButton>();
		btnStory.onClick.AddListener(this.ShowStoryDialog);

		// ボーナスボタン
		ExButton btnBonus = root.Find("BtnBonus").GetComponent<ExButton>();
		btnBonus.onClick.AddListener(this.ShowBonusDialog);

		// 報酬ボタン
		ExButton btnReward = root.Find("BtnReward").GetComponent<ExButton>();
		btnReward.onClick.AddListener(this.RewardButtonCallback);
		// 親愛度
		var graceRoot = root.Find("Grace");
		var groupLike1 = graceRoot.Find("SDCharaGroup01");
		var groupLike2 = graceRoot.Find("SDCharaGroup02");
		// Slots from both groups share one array, first group first. For example, with 3 and 4
		// children, indices 0 to 2 hold group one and indices 3 to 6 hold group two.
		var charaTrans = new Transform[groupLike1.childCount + groupLike2.childCount];
		for(int i = 0; i < groupLike1.childCount; ++i)
		{
			charaTrans[i] = groupLike1.GetChild(i);
		}
		for(int i = 0; i < groupLike2.childCount; ++i)
		{
			charaTrans[i + groupLike1.childCount] = groupLike2.GetChild(i);
		}
		this.likableLayout_ = new MenuEventLikabilityLayout(this.AnimatorObject.RootObject, charaTrans);

		// 親愛度ダイアログ
		ExButton gracedBtn = graceRoot.Find("BtnGrace").GetComponent<ExButton>();
		gracedBtn.onClick.AddListener(this.ShowGraceDialog);

		// 遷移ボタン
		ExButton single = root.Find("BtnSingle").GetComponent<ExButton>();
		ExButton burariBtn = root.Find("BtnBurari").GetComponent<ExButton>();
		
		single.onClick.AddListener(this.GotoSingleQuest);
		burariBtn.onClick.AddListener(this.GotoFreeMap);

		this.eventData_ = null;
	}

	public MenuEventData EventData { get { return this.eventData_; } }
	public MenuEventRewardList RewardList { get { return rewardList_; } }
	public Boolean IsToReward { get { return this.isToReward_; } }
	public MenuImageHolderData PointIconImageHolder { get { return this.imageHolder_; } }

	public void Setup(EventMasterData masterData, bool isGlobal)
	{
		// Each Setup call creates a fresh image holder. The bonus dialog shares it, and
		// SetPointIcon fills it when the icon arrives.
		this.imageHolder_ = new MenuImageHolderData();

		this.eventData_ = new MenuEventData(masterData, isGlobal);
		this.bonusDialog_.SetMasterData(masterData);
		this.bonusDialog_.SetImageHolderData(this.imageHolder_);
		this.graceDialog_.SetMasterData(masterData);

		var go = AnimatorObject.RootObject;
		this.rewardList_ = new MenuEventRewardList(go, masterData.id_);
		this.likableLayout_.Setup(this.eventData_);

		Milestone.Title.text = masterData.name_;
		// Clears any dialog lock left from an earlier event or scene change.
		this.isShowDialog_ = false;

		MenuCoroutineComponent menuCoroutine = go.AddComponent<MenuCoroutineComponent>();
		menuCoroutine.SetCoroutine(new MenuCoroutineFunc<EventMasterData>(SetupCoroutine, masterData));
	}

	private IEnumerator SetupCoroutine(EventMasterData masterData)
	{
		Transform rootTran = AnimatorObject.RootObject.transform;

		var image = rootTran.Find("BannerImage").GetComponent<Image>();
		image.sprite = ResourceLoader.Load<Sprite>(masterData.bannerImageName_, ResourceLoader.DataFolder.BannerImage);

		// 期間
		MenuEventBase.SetupDatetime(rootTran.Find("StartDate"), rootTran.Find("StartTime"), masterData.StartDate);
		MenuEventBase.SetupDatetime(rootTran.Find("EndDate"), rootTran.Find("EndTime"), masterData.EndDate);
		MenuEventBase.SetViewDatetime(rootTran, this.eventData_.IsGlobalEvent);

		var closed = rootTran.Find("Duration").gameObject;
		var closeImage = closed.GetComponent<UnityEngine.UI.Image>();
		closeImage.raycastTarget = true;
		// When IsGlobalEvent is false, the Duration overlay is shown. As a raycast target, it
		// catches pointer input over the area it covers.
		closed.SetActive(!this.eventData_.IsGlobalEvent);

		int eventPoint = LoadUserData.User.EventPointList.GetEventPoint(masterData.id_);
		int basePoint = 0;

		// ポイント
		var pointRoot = rootTran.Find("PointVal");
		var pointText = pointRoot.GetComponent<TextMeshProUGUI>();
		// The label shows 0 unless IsGlobalEvent is true, but eventPoint itself still drives the
		// next-reward search below.
		pointText.text = !this.eventData_.IsGlobalEvent ? "0" : eventPoint.ToString();

		var nextPointText = rootTran.Find("NextRewardVal").GetComponent<TextMeshProUGUI>();
		nextPointText.text = string.Empty;

		// ポイント名/アイコン
		var pointName = pointRoot.Find("PointName").GetComponent<TextMeshProUGUI>();
		if(this.eventData_.IsGlobalEvent)
		{
			pointName.text = masterData.eventPointName_;
			// The icon loads asynchronously, while SetPointIcon(null) in the other branch hides it
			// at once.
			ResourceLoader.LoadAsync<Sprite>(masterData.eventPointIconName_, this.SetPointIcon, ResourceLoader.DataFolder.Root);
		}
		else
		{
			pointName.text = string.Empty;
			SetPointIcon(null);
		}

		// The reward lists load separately, and the search below needs ItemList and the loop data,
		// so the coroutine waits here.
		if(!this.rewardList_.IsSetup)
		{
			yield return new WaitUntil(() => this.rewardList_.IsSetup);
		}

		List<EventPointRewardMasterData> findMasterList = null;
		MenuEventRewardList.RewardMasterList rewardMasterList = null;

		var itemKeysList = this.rewardList_.ItemList.Keys.ToList();
		// Takes the first key, in ItemList's key order, that is above the current points. If no
		// key qualifies, Find returns 0 and key 0 is looked up. For example, with 250 points and
		// keys 100, 200 and 300, this picks 300.
		var itemKey = itemKeysList.Find(key => key > eventPoint);
		if(rewardList_.ItemList.TryGetValue(itemKey, out rewardMasterList))
		{
			findMasterList = rewardMasterList.DataList;

			// An entry without a data list marks the repeating reward range. In that case the
			// reward comes from LoopList, offset by a base point derived from LoopStart and
			// LoopSpan, with a span below 1 raised to 1.
			if(findMasterList == null)
			{
				// ループ部分から探す
				basePoint = MenuEventReward.CalculateLoopBasePoint(eventPoint, rewardList_.LoopStart, Mathf.Max(1, rewardList_.LoopSpan));
				findMasterList = GetLoopRewardMasterData(basePoint, eventPoint);
			}
		}

		// 検索結果を設定
		this.nextPlate_.Destroy();

		if(findMasterList != null && findMasterList.Count > 0)
		{
			// Continuing the example with basePoint 0: nextPoint is 300, and the label shows 300 -
			// 250 = 50 points to go.
			int nextPoint = itemKey + basePoint;	// 到達ポイント
			nextPointText.text = (nextPoint - eventPoint).ToString();
			this.nextPlate_.Create(new MenuEventRewardPlateInfo(findMasterList[0]));
		}

		yield return null;
	}

	private List<EventPointRewardMasterData> GetLoopRewardMasterData(int basePoint, int eventPoint)
	{
		var loopKeysList = this.rewardList_.LoopList.Keys.ToList();
		// Takes the first loop key whose value plus basePoint exceeds the points, again in key
		// order. When none does, Find yields 0.
		var loopKey = loopKeysList.Find(key => key + basePoint > eventPoint);

		List<EventPointRewardMasterData> findMasterList = null;
		MenuEventRewardList.RewardMasterList rewardMasterList = null;

		// The loop key is looked up in LoopList.
		if(rewardList_.LoopList.TryGetValue(loopKey, out rewardMasterList))
		{
			findMasterList = rewardMasterList.DataList;
		}
		return findMasterList;
	}

	private void SetPointIcon(Sprite image)
	{
		this.imageHolder_.SetImage(image);

		var root = base.AnimatorObject.RootObject.transform;
		var eventPointImage = root.Find("PointVal/PosEventPointIcon").GetComponent<Image>();
		// A null sprite hides the icon object, and null is still stored in the holder.
		eventPointImage.gameObject.SetActive(image != null);
		eventPointImage.sprite = this.imageHolder_.Image;
	}

	/// <summary>
	/// ストーリーボタンコールバック
	/// </summary>
	private void ShowStoryDialog()
	{
		// Each dialog opener refuses while a reward request is pending or another dialog holds the
		// lock. The story button also needs Setup to have run first.
		if (this.eventData_ == null)
		{
			return;
		}
		if (this.isToReward_)
		{
			return;
		}
		if(this.isShowDialog_)
		{
			return;
		}
		this.isShowDialog_ = true;
		MenuCoroutineComponent menuCoroutine = this.AnimatorObject.RootObject.AddComponent<MenuCoroutineComponent>();
		// The coroutine runs on a component added to the root object, and each call adds another
		// one.
		menuCoroutine.SetCoroutine(new MenuCoroutineFunc(ShowStoryDialogCoroutine));
	}

	private IEnumerator ShowStoryDialogCoroutine()
	{
		this.isShowDialog_ = true;
		// The lock is held until the OK dialog's coroutine completes, and is then released.
		yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOk(this.btnStoryText_, this.eventData_.MasterData.description_, null, null);
		this.isShowDialog_ = false;
	}

	private void ShowBonusDialog()
	{
		if (this.isToReward_)
		{
			return;
		}
		if (this.isShowDialog_)
		{
			return;
		}
		this.isShowDialog_ = true;
		this.bonusDialog_.Show();

		MenuCoroutineComponent menuCoroutine = this.AnimatorObject.RootObject.AddComponent<MenuCoroutineComponent>();
		menuCoroutine.SetCoroutine(new MenuCoroutineFunc(ShowBonusDialogCoroutine));
	}

	private IEnumerator ShowBonusDialogCoroutine()
	{
		this.isShowDialog_ = true;
		// The lock stays set until bonusDialog_.IsShowing reports true.
		yield return new WaitUntil(() => this.bonusDialog_.IsShowing);
		this.isShowDialog_ = false;
	}

	private void ShowGraceDialog()
	{
		if (this.isToReward_)
		{
			return;
		}
		if (this.isShowDialog_)
		{
			return;
		}
		this.isShowDialog_ = true;
		this.graceDialog_.Show();

		MenuCoroutineComponent menuCoroutine = this.AnimatorObject.RootObject.AddComponent<MenuCoroutineComponent>();
		menuCoroutine.SetCoroutine(new MenuCoroutineFunc(ShowGraceDialogCoroutine));
	}

	private IEnumerator ShowGraceDialogCoroutine()
	{
		this.isShowDialog_ = true;
		// The lock stays set until graceDialog_.IsShowing reports true.
		yield return new WaitUntil(() => this.graceDialog_.IsShowing);
		this.isShowDialog_ = false;
	}
	
	/// <summary>
	/// 報酬ボタンコールバック
	/// </summary>
	private void RewardButtonCallback()
	{
		if(this.isShowDialog_)
		{
			return;
		}
		// Only records the request. The owner reads IsToReward and must call ClearToReward,
		// because the dialog buttons stay blocked until then.
		this.isToReward_ = true;
	}
	
	public void ClearToReward()
	{
		this.isToReward_ = false;
	}

	/// <summary>
	/// シングルクエストボタンコールバック
	/// </summary>
	private void GotoSingleQuest()
	{
		if(this.isShowDialog_)
		{
			return;
		}
		// The lock also blocks further taps while the scene change starts, and it is not released
		// here.
		this.isShowDialog_ = true;
		// 移行する画面へ渡すデータ
		MenuQuestSelect.DeliverParam dp = new MenuQuestSelect.DeliverParam();
		dp.Setup(null, this.eventData_.MasterData);
		// The parameter is stored on MenuManager before LoadStart so the quest select scene can
		// pick it up. eventData_ must already be set by Setup.
		SingletonBehaviour<MenuManager>.Instance.DeliverObject = dp;

		// シーン切替
		MenuManager.LoadStart(MenuManager.Scene.SingleQuestSelect);
	}
	
	private void GotoFreeMap()
	{
		if(this.isShowDialog_)
		{
			return;
		}
		// Locks input the same way before switching to the free map scene.
		this.isShowDialog_ = true;
		MenuManager.LoadStart(MenuManager.Scene.FreeMapSelect);
	}
}
