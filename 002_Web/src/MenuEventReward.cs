/*
 * Builds and runs the event-point reward screen. Three toggle tabs show rewards the player has not
 * reached yet, repeating loop rewards, and rewards already reached. The constructor finds the
 * scroll list, comment text and toggles. Setup clears old content, fills the header, then starts
 * SetupCoroutine, which waits for the point icon and for the MenuEventRewardList to finish loading
 * before it creates every plate hidden under the list. After that, tab switches only toggle plate
 * visibility and recompute the list height by hand. One next-reward sign, held in next_, is
 * created at most once between Destroy calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using starling;

public class MenuEventReward : MenuEventBase
{
	/// <summary>
	/// Tab ids. The constructor registers the toggles in Item, Loop, Cleared order, so
	/// toggleList_[0] is the Item tab that SetupCoroutine opens first.
	/// </summary>
	private enum Tab
	{
		Item	= 0,
		Loop	= 1,
		Cleared	= 2,
	}

	/// <summary>
	/// Pairs a toggle with the tab it selects; RegisterToggle creates one per tab.
	/// </summary>
	private class ToggleInfo
	{
		public MenuEventReward.Tab	tabId_;
		public MenuToggle			toggle_;
	}

	private CachedGameObject cacheTop_		= new CachedGameObject("UI/Event/EventReward");
	private CachedGameObject cacheSeparator_= new CachedGameObject("UI/Event/SeparatorLoop");
	private CachedGameObject cacheNext_		= new CachedGameObject("UI/Event/NextReward");

	// member
	private GameObject						separator_;		// 区切りオブジェクト
	/// <summary>
	/// Single next-reward sign. MakeNextSign leaves it alone once set, so it is only rebuilt after
	/// Destroy has nulled it.
	/// </summary>
	private GameObject						next_;			// 次報酬オブジェクト
	private VerticalLayoutGroup				layoutGrp_;		// レイアウトグループ
	private Scrollbar						scrollBar_;		// スクロールバー
	private List<MenuEventReward.ToggleInfo>toggleList_;	// タブリスト
	/// <summary>
	/// Plates whose needed points are above the player's event points when SetupCoroutine ran;
	/// shown on the Item tab.
	/// </summary>
	private List<MenuEventRewardPlate>		itemList_;		// アイテム受け取り対象
	private List<MenuEventRewardPlate>		loopList_;		// ループ受け取り対象
	/// <summary>
	/// Plates whose needed points are at or below the player's event points; shown on the Cleared
	/// tab.
	/// </summary>
	private List<MenuEventRewardPlate>		getList_;		// 受け取り済み
	private TextMeshProUGUI					comment_;		// コメントテキスト;
	// data
	private MenuEventData					eventData_;		// イベントデータ
	/// <summary>
	/// Clamped copies of the list's loop start and span, set at the end of SetupCoroutine. The span
	/// is kept at 1 or more, so CalculateLoopBasePoint never divides by zero from here.
	/// </summary>
	private int								loopStart_;		// ループ開始ポイント
	private int								loopSpan_;		// ループ間隔

	/// <summary>
	/// Looks up the fixed UI parts under the root once; the reward plates themselves are created
	/// later by SetupCoroutine.
	/// </summary>
	public MenuEventReward(Transform parent, Action callback)
		: base(callback)
	{
		// メニューの基生成
		Initialize(parent, cacheTop_.I, "EventReward");

		// タイトル
		Milestone.Title.text = MixedTextMasterData.GetValue("MenuTitleEventPoint");

		// データ
		eventData_	= null;
		itemList_	= new List<MenuEventRewardPlate>();
		loopList_	= new List<MenuEventRewardPlate>();
		getList_	= new List<MenuEventRewardPlate>();

		// オブジェクト
		separator_	= null;
		next_		= null;

		// 初期値
		loopStart_	= 0;
		loopSpan_	= 1;

		// tmp
		Transform		transform	= AnimatorObject.RootObject.transform;

		layoutGrp_	= transform.Find("Scroll/ScrollView/Viewport/List").GetComponent<VerticalLayoutGroup>();
		scrollBar_	= transform.Find("Scroll/ScrollView/Scrollbar").GetComponent<Scrollbar>();
		comment_	= transform.Find("CommentText").GetComponent<TextMeshProUGUI>();

		// 説明テキスト
		TextMeshProUGUI text = transform.Find("Text").GetComponent<TextMeshProUGUI>();
		text.text = MixedTextMasterData.GetValue("MenuEventEventPointExplain");

		// トグル
		Pair<Tab, string>[] list =
		{
			new Pair<Tab, string>(Tab.Item,		"ToggleBtn/PointBtn"),
			new Pair<Tab, string>(Tab.Loop,		"ToggleBtn/LoopBtn"),
			new Pair<Tab, string>(Tab.Cleared,	"ToggleBtn/ReceivedBtn"),
		};
		toggleList_		= new List<MenuEventReward.ToggleInfo>();
		foreach (Pair<Tab, string> info in list)
		{
			// Each listener captures its own tab id. Until SetupCoroutine has built the separator,
			// ToggleChangeCallback ignores these events.
			RegisterToggle(transform.Find(info.Second), info.First);
		}
	}

	// セットアップ
	public void Setup(MenuEventData eventData, MenuEventRewardList rewardList, MenuImageHolderData imageHolder)
	{
		// まずは破棄
		Destroy();

		// Destroy above has already emptied the previous plates, so a null event leaves the screen
		// blank rather than showing old rewards.
		eventData_ = eventData;
		if (eventData_ == null)
		{
			return;
		}

		// ポイント数
		int point = LoadUserData.User.EventPointList.GetEventPoint(eventData.MasterData.id_);

		// tmp
		GameObject		parent		= AnimatorObject.RootObject;
		Transform		transform	= parent.transform;

		// ポイント数
		TextMeshProUGUI txtPoint = transform.Find("PointVal").GetComponent<TextMeshProUGUI>();
		// The header shows the point total read at Setup time; the coroutine reads the total again
		// when sorting plates.
		txtPoint.text = point.ToString();
		// ポイント名
		TextMeshProUGUI txtPointName = transform.Find("PointVal/PointName").GetComponent<TextMeshProUGUI>();
		txtPointName.text = eventData_.MasterData.eventPointName_;

		// イベント名
		TextMeshProUGUI eventNameTxt = transform.Find("EventTitle").GetComponent<TextMeshProUGUI>();
		eventNameTxt.text = eventData_.MasterData.name_;

		// 期間
		MenuEventBase.SetupDatetime(transform.Find("StartDate"), transform.Find("StartTime"), eventData_.MasterData.StartDate);
		MenuEventBase.SetupDatetime(transform.Find("EndDate"),	 transform.Find("EndTime"),	  eventData_.MasterData.EndDate);

		// ワールド表示
		MenuEventBase.SetViewDatetime(transform, eventData_.IsGlobalEvent);

		// コルーチンで初期化を進める
		MenuCoroutineComponent com = parent.AddComponent<MenuCoroutineComponent>();
		// A new MenuCoroutineComponent is added to the root on each Setup call. The rest of the
		// build runs there so it can wait for the icon download and the reward data.
		com.SetCoroutine(new MenuCoroutineFunc<MenuEventRewardList, MenuImageHolderData>(SetupCoroutine, rewardList, imageHolder));
	}

	// セットアップのコルーチン
	IEnumerator SetupCoroutine(MenuEventRewardList rewardList, MenuImageHolderData imageHolder)
	{
		// イベントポイント画像がいるなら
		Sprite iconImage = null;
		// With no image holder the icon stays null: plates get a null sprite and the separator
		// icon is left unchanged.
		if (imageHolder != null)
		{
			// 画像ダウンロードを待つ
			if (imageHolder.IsSetImage == false)
			{
				yield return new WaitUntil(() => {return imageHolder.IsSetImage;});
			}
			// イベントポイント画像
			iconImage = imageHolder.Image;
			// ポイント数
			if (iconImage != null)
			{
				// tmp
				GameObject		parent		= AnimatorObject.RootObject;
				Transform		transform	= parent.transform;
				// イベントポイント画像
				Image img = transform.Find("PointVal/PosEventPointIcon").GetComponent<Image>();
				img.sprite = iconImage;
				// ポイント名
				TextMeshProUGUI txtPointName = transform.Find("PointVal/PointName").GetComponent<TextMeshProUGUI>();
				txtPointName.text = eventData_.MasterData.eventPointName_;
			}
		}

		// データの初期化がまだなら
		yield return new WaitUntil(() => {return rewardList.IsSetup;});
		
		// 区切りオブジェクト
		separator_ = MenuInstantiateObject.Instantiate(layoutGrp_.transform, cacheSeparator_.I, "SeparatorLoop");
		// Built before any plate and kept hidden for now. Once it exists, ToggleChangeCallback
		// stops ignoring toggle events.
		separator_.SetActive(false);

		// アイテムのセットアップ
		int eventPoint = LoadUserData.User.EventPointList.GetEventPoint(eventData_.MasterData.id_);
		foreach (KeyValuePair<int, MenuEventRewardList.RewardMasterList> pair in rewardList.ItemList)
		{
			MenuEventRewardList.RewardMasterList masterList = pair.Value;
			foreach (EventPointRewardMasterData masterData in masterList.DataList)
			{
				MenuEventRewardPlateInfo info = new MenuEventRewardPlateInfo(masterData, iconImage);
				MenuEventRewardPlate plate = new MenuEventRewardPlate(layoutGrp_.transform, info);
				// Keys are needed points. Example: with 120 points, a 150 plate goes to itemList_
				// and, if it is the first such plate enumerated, gets a next sign showing 30; a
				// 120 or 100 plate goes to getList_.
				if (pair.Key > eventPoint)
				{
					// 次報酬
					if (next_ == null)
					{
						MakeNextSign(plate.GetPosNextReward(), pair.Key - eventPoint);
					}

					// アイテムの受け取り
					itemList_.Add(plate);
					plate.SetActive(false);
				}
				else
				{
					// 受け取り済みアイテム
					getList_.Add(plate);
					plate.SetActive(false);
				}
			}
		}

		// コメントのセットアップ
		comment_.text = MixedTextMasterData.GetValue("MenuEventRewardUnloopEmpty");

		// ループのセットアップ
		foreach (KeyValuePair<int, MenuEventRewardList.RewardMasterList> pair in rewardList.LoopList)
		{
			MenuEventRewardList.RewardMasterList masterList = pair.Value;
			foreach (EventPointRewardMasterData masterData in masterList.DataList)
			{
				MenuEventRewardPlateInfo info = new MenuEventRewardPlateInfo(masterData);
				MenuEventRewardPlate plate = new MenuEventRewardPlate(layoutGrp_.transform, info);
				// Loop plates are built once from their master needed points, without the point
				// icon. SwitchLoopList adds the current loop base to each needed point when it
				// picks the next sign.
				plate.SetActive(false);
				loopList_.Add(plate);
			}
		}

		// 区切りオブジェクトのセットアップ
		TextMeshProUGUI startText = separator_.transform.Find("PointVal").GetComponent<TextMeshProUGUI>();
		TextMeshProUGUI spanText  = separator_.transform.Find("PointLaterVal").GetComponent<TextMeshProUGUI>();
		// The separator shows the loop start and span as loaded, while loopStart_ and loopSpan_
		// hold clamped copies for the math.
		startText.text = rewardList.LoopStart.ToString();
		spanText.text  = rewardList.LoopSpan.ToString();

		// アイコンイメージ
		if (iconImage != null)
		{
			// イベントポイント画像
			Image img = separator_.transform.Find("PosIcon").GetComponent<Image>();
			img.sprite = iconImage;
		}

		// 初期値
		loopStart_	= Mathf.Max(0, rewardList.LoopStart);
		// Example: a list with no loop rewards reports start 0 and span 0, which gives loopStart_
		// 0 and loopSpan_ 1.
		loopSpan_	= Mathf.Max(1, rewardList.LoopSpan);

		// 表示
		toggleList_[0].toggle_.IsOn = true;
		// Called directly as well as through IsOn, so the first tab is laid out whether or not
		// setting IsOn fires the listener.
		SwitchTab(toggleList_[0].tabId_);

		yield return null;
	}

	// 破棄
	public void Destroy()
	{
		// Destroys and clears every plate list so Setup can run again. Nulling the separator and
		// sign makes toggle events ignored until the next build finishes, and lets MakeNextSign
		// create a new sign.
		itemList_.ForEach((MenuEventRewardPlate data) => {data.Destroy();});
		itemList_.Clear();

		loopList_.ForEach((MenuEventRewardPlate data) => {data.Destroy();});
		loopList_.Clear();

		getList_.ForEach((MenuEventRewardPlate data) => {data.Destroy();});
		getList_.Clear();

		// 区切りオブジェクト
		if (separator_ != null)
		{
			UnityEngine.Object.Destroy(separator_);
			separator_ = null;
		}
		// 次報酬オブジェクト
		if (next_ != null)
		{
			UnityEngine.Object.Destroy(next_);
			next_ = null;
		}
	}

	// タブ切り替え
	private void SwitchTab(MenuEventReward.Tab tabId)
	{
		// Each tab switch sets the scrollbar back to value 1, so every list opens at the same
		// scroll end.
		scrollBar_.value = 1f;

		switch (tabId)
		{
		case Tab.Item:
			SwitchItemList(false);
			break;
		case Tab.Cleared:
			SwitchItemList(true);
			break;
		case Tab.Loop:
			SwitchLoopList();
			break;
		}
	}

	// アイテムリスト切り替え
	private void SwitchItemList(bool isClear)
	{
		// isClear false gives the Item tab and true gives the Cleared tab; the separator and the
		// loop plates are hidden in both.
		separator_.SetActive(false);
		comment_.gameObject.SetActive(false);
		loopList_.ForEach((MenuEventRewardPlate plate) => {plate.SetActive(false);});
		itemList_.ForEach((MenuEventRewardPlate plate) => {plate.SetActive(!isClear);});
		getList_.ForEach((MenuEventRewardPlate plate) => {plate.SetActive(isClear);});

		// 高さ
		float height = 0;
		if (isClear == false)
		{
			// 最初は区切りオブジェクトから
			RectTransform trans = separator_.transform as RectTransform;
			// The Item tab reserves the separator's height plus spacing before the plates.
			height = trans.sizeDelta.y + layoutGrp_.spacing;
			// コメントオブジェクト
			comment_.gameObject.SetActive((itemList_.Count <= 0) && (getList_.Count > 0));
		}
		// 配置されたリストから高さを計算
		List<MenuEventRewardPlate> list = isClear ? getList_ : itemList_;
		foreach (MenuEventRewardPlate plate in list)
		{
			// Example: separator 80, spacing 10 and two 120 plates on the Item tab give 90 + 130 +
			// 130 = 350. The Cleared tab starts from 0.
			height += (plate.GetHeight() + layoutGrp_.spacing);
		}
		// リストに高さを適用
		RectTransform listTrans = layoutGrp_.transform as RectTransform;
		// Only the height is replaced; the width keeps its current value.
		listTrans.sizeDelta = new Vector2(listTrans.sizeDelta.x, height);
	}

	// ループリスト切り替え
	private void SwitchLoopList()
	{
		comment_.gameObject.SetActive(false);
		separator_.SetActive(true);

		// ループのベースポイントを計算
		int point = LoadUserData.User.EventPointList.GetEventPoint(eventData_.MasterData.id_);
		// The base is the start of the loop cycle the player is in now; see
		// CalculateLoopBasePoint.
		int basePoint = CalculateLoopBasePoint(point, loopStart_, loopSpan_);

		// アイテム情報の切り替え
		itemList_.ForEach((MenuEventRewardPlate plate) => {plate.SetActive(false);});
		getList_.ForEach((MenuEventRewardPlate plate) => {plate.SetActive(false);});
		// Shows each loop plate and may attach the next sign to it. If next_ already holds the
		// sign made for an item plate, no second sign is made.
		loopList_.ForEach((MenuEventRewardPlate plate) => {SetLoopRewardPoint(plate, basePoint);});

		// 高さ
		float height = 0;
		// 最初は区切りオブジェクトから
		RectTransform trans = separator_.transform as RectTransform;
		height = trans.sizeDelta.y + layoutGrp_.spacing;
		// 配置されたリストから高さを計算
		foreach (MenuEventRewardPlate plate in loopList_)
		{
			height += (plate.GetHeight() + layoutGrp_.spacing);
		}
		// リストに高さを適用
		RectTransform listTrans = layoutGrp_.transform as RectTransform;
		listTrans.sizeDelta = new Vector2(listTrans.sizeDelta.x, height);
	}

	// ループ報酬ポイントのセット
	private void SetLoopRewardPoint(MenuEventRewardPlate plate, int basePoint)
	{
		// ターゲットのポイントを計算
		EventPointRewardMasterData masterData = plate.GetMasterData();
		// Example: needed 30 with base 250 gives a target of 280; with 270 user points the sign
		// would show 10.
		int point = masterData.neededEventPoint_ + basePoint;

		// 有効化
		plate.SetActive(true);

		// 次報酬
		int userPoint = LoadUserData.User.EventPointList.GetEventPoint(eventData_.MasterData.id_);
		// The sign goes to the first plate, in loopList_ order, whose shifted target is still
		// above the user's points.
		if ((next_ == null) && (point > userPoint))
		{
			MakeNextSign(plate.GetPosNextReward(), point - userPoint);
		}
	}

	// 次報酬サイン生成
	private void MakeNextSign(Transform parent, int restPt)
	{
		// Returns early so that at most one sign exists.
		if (next_ != null)
		{
			return;
		}

		// 生成
		next_ = MenuInstantiateObject.Instantiate(parent, cacheNext_.I, "NextReward");
		// ポイント表記
		TextMeshProUGUI text = next_.transform.Find("NextVal").GetComponent<TextMeshProUGUI>();
		text.text = restPt.ToString();
	}

	// トグル切り替え
	private void ToggleChangeCallback(bool isTrue, MenuEventReward.Tab tabId)
	{
		// Off events from the tab being left are skipped. A null separator_ means the plates are
		// not built yet or were destroyed.
		if ((isTrue == false) || (separator_ == null))
		{
			return;
		}

		// タブ切り替え
		SwitchTab(tabId);
	}

	// トグルの登録
	private void RegisterToggle(Transform root, MenuEventReward.Tab tabId)
	{
		MenuEventReward.ToggleInfo info = new MenuEventReward.ToggleInfo();

		info.tabId_		= tabId;
		info.toggle_	= new MenuToggle(root.GetComponent<Toggle>(), root.GetComponent<Animator>());

		// コールバック登録
		info.toggle_.Toggle.onValueChanged.AddListener((bool isTrue) => {ToggleChangeCallback(isTrue, tabId);});

		// トグルリストに加える
		toggleList_.Add(info);
	}

	// ループ時の基準ポイント計算
	public static int CalculateLoopBasePoint(int eventPoint, int loopStart, int loopSpan)
	{
		// 間隔が 0 で除算になるので念の為、エラー処理
		if (loopSpan == 0) { return 0; }

		// ループ開始ポイントを引く (マイナスにしない)
		int		fixPt		= Mathf.Max(0, eventPoint - loopStart);
		// ループ開始ポイント以降で、ループ間隔で何ループ分か
		int		loop		= loopSpan * (fixPt / loopSpan);
		// ループ開始ポイントに戻したい
		loop += loopStart;

		// Example: points 270, start 100, span 50 give fixPt 170; integer 170 / 50 = 3, 3 × 50 =
		// 150, plus 100 gives 250. Points 40 give fixPt 0 and return 100, the start itself.
		return loop;
	}
}
