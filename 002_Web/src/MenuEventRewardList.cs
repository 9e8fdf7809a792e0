/*
 * Loads the event-point reward masters for one event and splits them into fixed rewards and
 * repeating loop rewards, each grouped by needed points. The constructor starts the load as a
 * coroutine on the given root object. Callers must wait for IsSetup before reading ItemList,
 * LoopList, LoopStart or LoopSpan, and MenuEventReward's setup coroutine waits on it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MenuEventRewardList
{
	/// <summary>
	/// Rewards that share one needed point value; each dictionary maps that value to one of these.
	/// </summary>
	public class RewardMasterList
	{
		private List<EventPointRewardMasterData>	dataList_;		// 報酬リスト

		public RewardMasterList()
		{
			dataList_ = new List<EventPointRewardMasterData>();
		}

		public List<EventPointRewardMasterData> DataList { get { return dataList_; } }	// アイテムリスト
	}

	// member
	private int eventId_;

	// data
	private int start_;
	private int span_;

	private bool isSetup_;

	// dictinary
	private Dictionary<int, RewardMasterList> itemList_;
	private Dictionary<int, RewardMasterList> loopList_;

	public MenuEventRewardList(GameObject rootObject, int eventId)
	{
		eventId_ = eventId;
		start_ = 0;
		span_ = 0;
		isSetup_ = false;

		itemList_ = new Dictionary<int, RewardMasterList>();
		loopList_ = new Dictionary<int, RewardMasterList>();

		// Master データのロードはWebGLなどでは負荷が高いのでコルーチンで実行する
		MenuCoroutineComponent com = rootObject.AddComponent<MenuCoroutineComponent>();
		com.SetCoroutine(new MenuCoroutineFunc(SetupCoroutine));
	}

	public Dictionary<int, RewardMasterList> ItemList	{ get { return itemList_; } }	// アイテムリスト
	public Dictionary<int, RewardMasterList> LoopList	{ get { return loopList_; } }	// ループリスト
	public int LoopStart								{ get { return start_; } }		// ループ開始ポイント
	public int LoopSpan									{ get { return span_; } }		// ループ間隔

	public bool IsSetup									{ get { return isSetup_; } }	// セットアップ完了しているか？
	// セットアップ
	private IEnumerator SetupCoroutine()
	{
		isSetup_ = false;

		// データを取得
		List<EventPointRewardMasterData> masters = EventPointRewardMasterDataBundle.Load().values_;
		var rewardList = masters.Where((EventPointRewardMasterData master) => {return master.eventId_ == eventId_;}).ToList();
		// Yields one frame after loading and filtering, so the work is spread over frames.
		yield return null;

		// 情報をリセット
		start_ = 0;
		span_  = 0;

		List<EventPointRewardMasterData> itemList = new	List<EventPointRewardMasterData>();
		List<EventPointRewardMasterData> loopList = new List<EventPointRewardMasterData>();
		// ループを探す
		foreach (EventPointRewardMasterData masterData in rewardList)
		{
			// A loopStart_ of zero or less marks a fixed reward; every other master is a loop
			// reward.
			if (masterData.loopStart_ <= 0)
			{
				itemList.Add(masterData);
				continue;
			}
			// 開始地点
			if (start_ <= 0)
			{
				// start_ comes from the first loop master in master order, while span_ becomes the
				// largest loopSpan_. Example: A (loopStart 0, need 100), B (loopStart 500, span
				// 200, need 50) and C (loopStart 600, span 300, need 150) give items {100: A},
				// start 500, span 300, loops {50: B, 150: C}.
				start_ = masterData.loopStart_;
			}
			// 間隔
			if (span_ < masterData.loopSpan_)
			{
				span_ = masterData.loopSpan_;
			}
			loopList.Add(masterData);
		}
		// ループ開始が無いなら間隔は意味ないので 0
		if (start_ <= 0)
		{
			span_ = 0;
		}

		// 必要ポイントで並び替え
		itemList.Sort(delegate(EventPointRewardMasterData a, EventPointRewardMasterData b) { return a.neededEventPoint_ - b.neededEventPoint_; });
		// Both lists are sorted by needed points before grouping, so keys are added in rising
		// order.
		loopList.Sort(delegate(EventPointRewardMasterData a, EventPointRewardMasterData b) { return a.neededEventPoint_ - b.neededEventPoint_; });

		// アイテムリスト
		foreach (EventPointRewardMasterData masterData in itemList)
		{
			RewardMasterList masterList = null;
			// Duplicate needed points share one RewardMasterList, appended in sorted order.
			if (itemList_.TryGetValue(masterData.neededEventPoint_, out masterList) == false)
			{
				// キーがまだないので追加
				masterList = new RewardMasterList();
				itemList_.Add(masterData.neededEventPoint_, masterList);
			}
			// 追加
			masterList.DataList.Add(masterData);
		}
		// ループリスト
		foreach (EventPointRewardMasterData masterData in loopList)
		{
			RewardMasterList masterList = null;
			if (loopList_.TryGetValue(masterData.neededEventPoint_, out masterList) == false)
			{
				// キーがまだないので追加
				masterList = new RewardMasterList();
				loopList_.Add(masterData.neededEventPoint_, masterList);
			}
			// 追加
			masterList.DataList.Add(masterData);
		}

		// Set only after both dictionaries are filled; before this they may be partly built.
		isSetup_ = true;

		yield return null;
	}
}
