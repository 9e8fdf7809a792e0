/*
 * MonoBehaviour that runs the event menu as three pages (table, top and reward), keyed by
 * Sequence, with seqId_ naming the page on screen. Update polls the current page for a selection
 * or a reward request and moves forward to the next page. Each page's back callback steps back one
 * page, and the table's callback goes to the Home scene. GotoTop fetches the event detail from the
 * server before switching to the top page. isDoCoroutine_ blocks Update and both fade coroutines
 * while that request is pending. When MenuManager delivers a DeliverParam with event data, Awake
 * starts GotoTop straight away.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// イベント管理クラス
/// </summary>
public class MenuEventManager : MonoBehaviour
{
	// --------------------------------
	// 迎入周辺
	// --------------------------------

	/// <summary>迎入データ</summary>
	public class DeliverParam
	{
		/// <summary>コンストラクタ</summary>
		/// <param name="eventData">トップページに遷移するためのイベント情報</param>
		/// <param name="tabId">戻った時のタブ</param>
		public DeliverParam(MenuEventData eventData, MenuEventTable.Tab tabId)
		{
			TabId = tabId;
			EventData = eventData;
		}

		/// <summary>コンストラクタ</summary>
		/// <param name="eventData">トップページに遷移するためのイベント情報</param>
		public DeliverParam(MenuEventData eventData) : this(eventData, MenuEventTable.Tab.Global) {}

		/// <summary>戻った時のタブ</summary>
		public MenuEventTable.Tab TabId { get; private set; }

		/// <summary>トップページに遷移するためのイベント情報</summary>
		public MenuEventData EventData { get; private set; }
	}

	/// <summary>シーケンスのID</summary>
	enum Sequence
	{
		Table,
		Top,
		Reward,
	}

	/// <summary>メンバ変数 シーケンスID</summary>
	Sequence seqId_;

	/// <summary>イベントシーケンスID対応用ディクショナリ</summary>
	Dictionary<Sequence, MenuEventBase> dict_;

	// --------------------------------
	// メンバ変数
	// --------------------------------

	/// <summary>テーブルのページ</summary>
	MenuEventTable table_;

	/// <summary>トップのページ</summary>
	MenuEventTop top_;

	/// <summary>報酬のページ</summary>
	MenuEventReward reward_;

	/// <summary>コルーチン実行中フラグ</summary>
	bool isDoCoroutine_;

	/// <summary>
	/// 初期設定
	/// </summary>
	void Awake()
	{
		// ページのクラスを生成してからDictに管理させる
		table_	= new MenuEventTable(transform, BackHomeCallback);
		// Each page gets the callback that returns to the page before it.
		top_	= new MenuEventTop(transform, BackTableCallback);
		reward_ = new MenuEventReward(transform, BackTopCallback); 

		seqId_ = Sequence.Table;

		dict_ = new Dictionary<Sequence, MenuEventBase>();
		dict_[Sequence.Table]	= table_;
		dict_[Sequence.Top]		= top_;
		dict_[Sequence.Reward]	= reward_;		

		isDoCoroutine_ = false;

		// 迎入データがあるか調べる
		var deliver = SingletonBehaviour<MenuManager>.Instance.DeliverObject as DeliverParam;

		if ((deliver != null) && (deliver.EventData != null)) 
		{
			// The flag is set before the coroutine starts, so Update and the fades leave the table
			// page alone while the delivered event loads.
			isDoCoroutine_ = true;
			StartCoroutine(GotoTop(deliver.EventData));
		}
	}

	/// <summary>
	///表示と更新直前の処理
	/// </summary>
	void Start()
	{
		// 初回起動ヘルプ処理
		var tutorial = MenuTutorialImage.Type.Event;
		if (Singleton<MenuLocalDataUtility>.Instance.IsViewedTutorial(tutorial) == false)
		{
			var image = MenuTutorialImage.GetTutorialImage(gameObject);
			image.Show(tutorial);
		}

		SingletonBehaviour<MenuManager>.Instance.HeaderFooter.SetActive(true);
	}

	/// <summary>
	///更新
	/// </summary>
	void Update() 
	{
		// 動かしてはいけない時間は動かさない
		if (isDoCoroutine_)
		{
			return;
		}

		switch (seqId_)
		{
			// テーブル表示中
			case Sequence.Table:
				if (table_.SelectEventData != null)
				{
					StartCoroutine(GotoTop(table_.SelectEventData));
					// The selection is cleared at once, so the next Update does not start GotoTop
					// again for the same event.
					table_.ClearSelectEventData();
				}
				break;
			// トップページ表示中
			case Sequence.Top:
				if (top_.IsToReward)
				{
					top_.SetActive(false);
					reward_.SetActive(true);
					// The reward page is filled from the top page's current event, reward list and
					// point icon holder.
					reward_.Setup(top_.EventData, top_.RewardList, top_.PointIconImageHolder);
					seqId_ = Sequence.Reward;
					top_.ClearToReward();
				}				
				break;
		}
	}

	/// <summary>
	/// フェードイン
	/// </summary>
	public IEnumerator FadeIn() 
	{
		yield return new WaitWhile(()=>isDoCoroutine_);

		// The fade goes to whichever page seqId_ names once any pending GotoTop has finished.
		yield return dict_[seqId_].FadeIn();
	}

	/// <summary>
	/// フェードアウト
	/// </summary>
	public IEnumerator FadeOut() 
	{
		yield return new WaitWhile(()=>isDoCoroutine_);

		yield return dict_[seqId_].FadeOut();
	}

	/// <summary>
	/// ホームコールバック
	/// </summary>
	void BackHomeCallback() 
	{
		MenuManager.LoadStart(MenuManager.Scene.Home);
	}

	/// <summary>
	///テーブルコールバック
	/// </summary>
	void BackTableCallback() 
	{
		// テーブル起動
		table_.SetActive(true);

		// トップページ終了
		top_.SetActive(false);		

		// シーケンスを戻す
		seqId_ = Sequence.Table;
	}

	/// <summary>
	/// トップコールバック
	/// </summary>
	void BackTopCallback()
	{
		// トップページ起動
		top_.SetActive(true);

		// シーケンスを戻す
		seqId_ = Sequence.Top;

		// 報酬ページ終了
		reward_.Destroy();
		// The reward page's Destroy runs before its SetActive(false) here.
		reward_.SetActive(false);
	}

	/// <summary>
	/// トップページに遷移する
	/// </summary>
	IEnumerator GotoTop(MenuEventData eventData)
	{
		isDoCoroutine_ = true;

		// イベント詳細の要求
		var request = new Web.RequestEventGetEventDetail
		{
			event_id = eventData.MasterData.id_
		};

		var webOp = new MenuWebUtility<Web.RequestEventGetEventDetail, Web.ResponseEventGetEventDetail>();

		yield return webOp.ExecuteCoroutine(request);

		// On any result other than Complete, the table stays shown and seqId_ is unchanged; the
		// flag is still cleared below so that Update resumes.
		if (webOp.Result == MenuWebUtility<Web.RequestEventGetEventDetail, Web.ResponseEventGetEventDetail>.ResultId.Complete)
		{
			var response = webOp.Response;

			// テーブルのページを非表示
			table_.SetActive(false);

			// トップページ起動
			top_.SetActive(true);
			top_.Setup(eventData.MasterData, response.in_schedule);

			// 計測送信
			Telemetry.SceneRecord.Send(Telemetry.SceneRecord.Type.MenuEventDetail);

			seqId_ = Sequence.Top;
		}

		isDoCoroutine_ = false;
		yield return null;
	}
}
