/*
 * Event list page with two tabs. Global holds the event named by in_schedule_event_master_id, and
 * Local holds one plate for each id in active_event_master_ids. The constructor builds the UI,
 * reads the starting tab from a delivered DeliverParam and starts SetupCoroutine. That coroutine
 * waits for the event master data, tries to get a GPS position and requests the viewable list,
 * adding coordinates only when GPS succeeded. It then builds the plates, sets isSetup_ and shows
 * the chosen tab. SwitchTab shows the plates of one tab and resizes the list to fit them. A tapped
 * plate sets SelectEventData, which MenuEventManager polls and clears. FadeIn and FadeOut both
 * wait for isSetup_ before animating.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// テーブル
/// </summary>
public class MenuEventTable : MenuEventBase
{
	/// <summary>
	/// テーブルの識別タブ
	/// </summary>
	public enum Tab
	{
		Global,
		Local,
	}

	// --------------------------------
	// 公開変数など
	// --------------------------------

	/// <summary>プレーヤーが選択したイベント情報</summary>
	public MenuEventData SelectEventData	{ get { return selectData_; } } 
	// --------------------------------
	// メンバ関数
	// --------------------------------

	/// <summary>
	/// 初期設定
	/// </summary>
	/// <param name="parent">親情報</param>
	/// <param name="callback">戻る時の処理</param>
	public MenuEventTable(Transform parent, System.Action callback) : base(callback)
	{
		// 初期化した後に自信の持ち物を登録していく
		Initialize(parent, cacheList_.I, "EventList");

		// Milestone and AnimatorObject exist only after the Initialize call above, so this and
		// every later lookup depend on that order.
		Milestone.Title.text = MixedTextMasterData.GetValue("MenuTitleEventList");

		 var root = AnimatorObject.RootObject;

		layoutGrp_ = root.transform.Find("Scroll/ScrollView/Viewport/List").GetComponent<VerticalLayoutGroup>();

		var gTab = root.transform.Find("ToggleBtn/OpenBtn");
		var lTab = root.transform.Find("ToggleBtn/CloseBtn");

		global_ = new MenuToggle(gTab.GetComponent<Toggle>(), gTab.GetComponent<Animator>());
		local_  = new MenuToggle(lTab.GetComponent<Toggle>(), lTab.GetComponent<Animator>());

		global_.Toggle.onValueChanged.AddListener(GlobalToggleCallback);
		local_.Toggle.onValueChanged.AddListener(LocalToggleCallback);

		var text = gTab.Find("Normal/Text").GetComponent<TextMeshProUGUI>();
		text.text = MixedTextMasterData.GetValue("MenuEventLatestEventTab");
		text = gTab.Find("IsOn/Off/Text").GetComponent<TextMeshProUGUI>();
		text.text = MixedTextMasterData.GetValue("MenuEventLatestEventTab");

		text = lTab.Find("Normal/Text").GetComponent<TextMeshProUGUI>();
		text.text = MixedTextMasterData.GetValue("MenuEventPastEventTab");
		text = lTab.Find("IsOn/Off/Text").GetComponent<TextMeshProUGUI>();
		text.text = MixedTextMasterData.GetValue("MenuEventPastEventTab");

		// リストの表題と説明文を取得
		listTitle_		= layoutGrp_.transform.Find("ListTitleSpace/ListTitle").GetComponent<TextMeshProUGUI>();
		listExplain_	= layoutGrp_.transform.Find("ListTitleSpace/ListExplain").GetComponent<TextMeshProUGUI>();

		var rt = cachePlate_.I.transform as RectTransform;
		// The plate prefab's height is kept for SwitchTab, which sizes the list from it.
		size_ = rt.sizeDelta;	// 後に使うので覚えておく

		ClearSelectEventData();

		LocationServiceStatus status = Geometry.LastRawLocation(out locate_);
		
		tabId_ = Tab.Global;
		var deliver = SingletonBehaviour<MenuManager>.Instance.DeliverObject as MenuEventManager.DeliverParam;
		if (deliver != null)
		{
			// A delivered DeliverParam selects the starting tab; without one, Global is used.
			tabId_ = deliver.TabId;
		}
		

		// isSetup_ stays false until SetupCoroutine ends, which holds back FadeIn and FadeOut.
		isSetup_ = false;
		var coroutine = root.AddComponent<MenuCoroutineComponent>();
		coroutine.SetCoroutine(new MenuCoroutineFunc(SetupCoroutine));
	}



	/// <summary>
	/// 情報の登録
	/// </summary>
	/// <return>終了</return>
	private IEnumerator SetupCoroutine()
	{
		// If setting IsOn fires onValueChanged, the toggle callbacks return early because tabId_
		// already equals this tab, so SwitchTab is not reached before the plate lists exist.
		switch (tabId_)
		{
			case Tab.Global:
				global_.IsOn = true;
				global_.IsOnAnimator.ResetTrigger("Off");
				global_.IsOnAnimator.SetTrigger("On");
				break;
			case Tab.Local:
				local_.IsOn = true;
				local_.IsOnAnimator.ResetTrigger("Off");
				local_.IsOnAnimator.SetTrigger("On");
				break;
		}

		// イベントのマスターデータのロード待機
		if (!MenuResidentData.EventMaster.IsLoad)
		{
			yield return new WaitUntil(() => MenuResidentData.EventMaster.IsLoad);
		}

		// The Ref wrappers let the GPS coroutine hand its result and location back to this
		// coroutine.
		var success = new Ref<Geometry.GpsInitResult>();
		var location = new Ref<Location>();

		globalList_ = new List<MenuEventTablePlate>();
		localList_ = new List<MenuEventTablePlate>();


		// ネットワーク通信が走るので通信アイコンを表示
		NetworkIndicator.SetActive(true);

		// 位置情報の取得
		yield return Geometry.WaitForInitGpsWithDialog(
			success, 
			location,
			5f,
			"RetryDiagBtnText",
			"BackEventDiagBtnText",
			-1
		);

		// テーブルに表示する情報を取ってくる

		// ビューアブルリストの要求
		var webOp = new MenuWebUtility<Web.RequestEventGetViewable, Web.ResponseEventGetViewable>();
		var request = new Web.RequestEventGetViewable();

		// When GPS does not report Completion, latitude and longitude are left unset in the
		// request.
		if ((Geometry.GpsInitResult)success == Geometry.GpsInitResult.Completion) 
		{
			request.latitude  = location.V.latitude_;
			request.longitude = location.V.longitude_;
		}

		yield return webOp.ExecuteCoroutine(request); // 終わったら結果が出る

		// If the request fails or the response is null, both lists stay empty; isSetup_ is still
		// set below, so fades and tab switching work on an empty list.
		if (webOp.IsComplete) {
			var response = webOp.Response;

			if (response != null) {
				// テーブル構築
				SetupGlobalEvent(MenuResidentData.EventMaster.Get(response.in_schedule_event_master_id));

				if (response.active_event_master_ids != null) {
					foreach (int masterId in response.active_event_master_ids) {
						EventMasterData localMasterData = MenuResidentData.EventMaster.Get(masterId);
						SetupLocalEvent(localMasterData);
					}
				}
			}
		}

		isSetup_ = true;

		// The list is sized and the plates are shown only here, once both lists have been built.
		SwitchTab(tabId_);

		// 通信アイコンを非表示
		NetworkIndicator.SetActive(false);


		yield return null;
	}

	/// <summary>
	/// 期間内or終了済みの有効イベントを設定
	/// </summary>
	/// <param name="masterData">マスターデータ</param>
	private void SetupGlobalEvent(EventMasterData masterData) 
	{
		// Null master data adds no plate, so the Global list then stays empty.
		if (masterData == null)
		{
			return;
		}

		var eventData = new MenuEventData(masterData, true);
		var plate = new MenuEventTablePlate(layoutGrp_.transform, eventData, cachePlate_.I);
		plate.RegisterCallback(SelectCallback);
		// Plates are created hidden; SwitchTab later shows only those of the current tab.
		plate.SetActive(false);

		globalList_.Add(plate);
	}

	/// <summary>
	/// 期間内or終了済の圏外イベントを設定
	/// </summary>
	/// <param name="masterData">マスターデータ</param>
	private void SetupLocalEvent(EventMasterData masterData) 
	{
		if (masterData == null) {
			return;
		}

		var eventData = new MenuEventData(masterData, false);
		var plate = new MenuEventTablePlate(layoutGrp_.transform, eventData, cachePlate_.I);
		plate.RegisterCallback(SelectCallback);
		plate.SetActive(false);

		localList_.Add(plate);
	}

	/// <summary>
	/// タブ切り替え時に参照する日程チェック
	/// </summary>
	private bool ChackDatetime(EventMasterData masterData)
	{
		DateTime start	= masterData.StartDate;
		DateTime end	= masterData.EndDate;
		// Returns true while start <= now <= end + 7 days; for example, an event that ends on the
		// 10th still passes until the same time on the 17th.
		end = end.AddDays(7);															// 成果発表期間後まで

		if (start.CompareTo(DateTime.Now) <= 0 && (!(end.CompareTo(DateTime.Now) < 0)))// 開催日時 <= 現在時刻 && 現在時刻 <= 終了日時+7日
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// ページのタブを切り替え
	/// </summary>
	/// <param name="tabId">タブのID</param>
	public void SwitchTab(Tab tabId)
	{
		tabId_ = tabId;

		// SwitchTab must not run before SetupCoroutine has created both lists, because it calls
		// ForEach on them.
		globalList_.ForEach(plate => plate.SetActive(tabId_ == Tab.Global));
		localList_.ForEach(plate => plate.SetActive(tabId_ == Tab.Local));

		// タブによって参照する表示物を切り替える
		int num;
		string title;
		string explain;
		if (tabId_ == Tab.Global)
		{
			num		= globalList_.Count;
			title	= MixedTextMasterData.GetValue("MenuEventLatestEventList");
			explain = MixedTextMasterData.GetValue("MenuEventLatestEventListExplain");
		}
		else
		{
			num		= localList_.Count;
			title	= MixedTextMasterData.GetValue("MenuEventPastEventList");
			explain = MixedTextMasterData.GetValue("MenuEventPastEventListExplain");
		}

		var rt = layoutGrp_.transform as RectTransform;
		// The height is the plate count × (plate height + spacing); for example, 3 plates of
		// height 200 with spacing 10 give 630.
		rt.sizeDelta = new Vector2(rt.sizeDelta.x, (size_.y + layoutGrp_.spacing) * num);

		// 表題と説明文を入力
		listTitle_.text		= title;
		listExplain_.text	= explain;
	}

	/// <summary>
	/// 開催中イベント有効コールバック
	/// </summary>
	void GlobalToggleCallback(bool isTrue)
	{
		// On判定を受けない場合は蹴る
		if (!isTrue) { return; }

		var nextTab = Tab.Global;
		// A toggle being turned off is ignored, and so is a reselect of the current tab, so only
		// an actual change reaches SwitchTab.
		if (tabId_ == nextTab) { return; }

		SwitchTab(nextTab);
	}

	/// <summary>
	/// 開催中外イベント有効コールバック
	/// </summary>
	void LocalToggleCallback(bool isTrue) 
	{
		// On判定を受けない場合は蹴る
		if (!isTrue) { return; }

		var nextTab = Tab.Local;
		if (tabId_ == nextTab) { return; }

		SwitchTab(nextTab);
	}

	/// <summary>
	/// 選択コールバック
	/// </summary>
	/// <param name="plate"></param>
	private void SelectCallback(MenuEventTablePlate plate)
	{
		// Only the latest tap is kept; MenuEventManager reads it in Update and then calls
		// ClearSelectEventData.
		selectData_ = plate.EventData;
	}

	/// <summary>
	/// プレーヤーが選択したイベント情報初期化
	/// </summary>
	public void ClearSelectEventData() 
	{
		selectData_ = null;
	}


	/// <summary>
	/// フェードイン
	/// </summary>
	public override IEnumerator FadeIn()
	{
		// The page is not animated in until setup has finished, so the list is already built and
		// sized when it appears.
		if(!isSetup_)
		{
			yield return new WaitUntil(()=>isSetup_);
		}

		SetActive(true);
		yield return new WaitWhile(() => !AnimatorObject.Animator.IsName(0, "Show"));
	}

	/// <summary>
	/// フェードアウト
	/// </summary>
	public override IEnumerator FadeOut()
	{
		//コルーチン待機条件到達を待ってからアウトする
		if(!isSetup_)
		{
			// As with FadeIn, the page cannot hide while SetupCoroutine is still running.
			yield return new WaitUntil(()=>isSetup_);
		}

		SetActive(false);
		yield return new WaitWhile(() => !AnimatorObject.Animator.IsName(0, "Hide"));
	}

	/// <summary>レイアウトグループ</summary>
	private UnityEngine.UI.VerticalLayoutGroup layoutGrp_;

	/// <summary>最新イベントリスト(成果発表イベント)</summary>
	private List<MenuEventTablePlate> globalList_;

	/// <summary>過去イベントリスト(圏外イベント)</summary>
	private List<MenuEventTablePlate> localList_;

	/// <summary>選択されたイベント</summary>
	private MenuEventData selectData_;

	/// <summary>イベントリストのキャッシュ</summary>
	starling.CachedGameObject cacheList_ = new starling.CachedGameObject("UI/Event/EventList");

	/// <summary>過去・現在複合用のプレートキャッシュ</summary>
	starling.CachedGameObject cachePlate_ = new starling.CachedGameObject("UI/Event/PlateEventInfo");

	// --------------------------------
	// メンバ変数
	// --------------------------------

	/// <summary>トグル gTab(Open, Close)</summary>
	MenuToggle global_;

	/// <summary>トグル lTab(Open, Close)</summary>
	MenuToggle local_;

	/// <summary>イベント情報プレートのサイズ</summary>
	Vector2 size_;

	/// <summary>仕様リストの表題</summary>
	TextMeshProUGUI listTitle_;

	/// <summary>仕様リストの説明文</summary>
	TextMeshProUGUI listExplain_;
	
	/// <summary>位置情報</summary>
	Location locate_;

	/// <summary>セットアップ完了フラグ</summary>
	bool isSetup_;

	/// <summary>選択対象のタブ</summary>
	Tab tabId_;
}
