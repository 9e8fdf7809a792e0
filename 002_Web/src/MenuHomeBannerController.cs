/*
 * Runs the home-screen banner carousel. It gathers the active event banners and the dated
 * banner-master entries into one page list, then builds the page symbols and the rotating banner
 * slots from that list, and drives their rotation each frame. Every slot carries a Rate, and
 * dragging, clicking a side banner or the wait timer shift all slots' Rates together. When the
 * front slot reaches +1 or -1, the front index moves and the page symbol follows. A tap that ends
 * a drag without movement opens the front page's event, scene or web address.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// HOME画面用バナー表示制御
public class MenuHomeBannerController : MonoBehaviour
{
	private MenuHomeBannerPageControl pageControl_;		// ページ アイコン制御
	private MenuHomeBannerControl bannerControl_;		// バナー表示制御

	private MenuSwipeComponent swipe_;					// スワイプ操作
	private MenuPanelObject panel_;						// レイキャスト用パネル
	private MenuTimeWatcher timeWatch_;					// 自動スワイプの時間計測
	/// <summary>
	/// Index into bannerControl_.Banner, which is a slot and not a page. It wraps over the slot
	/// count in BannerMove, and SelectBanner reads it to find the front page.
	/// </summary>
	private int bannerIndex_;							// 表示中のバナー配列要素番号
	private bool isSetup_;								// セットアップ済みか否かのフラグ

	[SerializeField] private float waitTime_ = 4.0f;		// 自動スワイプのウエイト時間
	[SerializeField] private float autoMoveTime_ = 1.25f;	// 自動スワイプの時間
	[SerializeField] private float swipeMoveTime_ = 0.5f;	// ドラッグスワイプの時間

	/// <summary>
	/// Seconds that a full Rate step of 1 takes. BannerMoveAuto divides Time.deltaTime by it, and
	/// it is switched between swipeMoveTime_ and autoMoveTime_ depending on what started the move.
	/// </summary>
	private float denTime_;								// スワイプ時間

	/// <summary>
	/// Set while a slide is under way. It blocks the wait timer and side clicks, and is cleared
	/// once BannerMoveAuto reports that the slide has landed.
	/// </summary>
	private bool isMoving_;								// バナーが回転中か否かのフラグ
	/// <summary>
	/// Drag state from the previous frame, compared in Update to find the frame on which a drag
	/// ends.
	/// </summary>
	private bool isDragOn_;								// ドラッグ中か否かのフラグ
	private Vector2 bannerSize_;						// バナー画像の大きさ
	/// <summary>
	/// Shared by reference with pageControl_. Each entry's page number equals its index here, and
	/// SelectBanner relies on that.
	/// </summary>
	private List<MenuHomePageBannerImage> bannerList_;	// ページ データリスト

	private Button eventBtn_ = null;					// イベントボタン

	// 開始.
	private void Start()
	{
		isSetup_ = false;
		// The button is disabled until SetupCoroutine enables it again; only a button already
		// handed over through SetEventButton is affected.
		if( eventBtn_ != null ) {
			eventBtn_.interactable = false;
		}
		// SetupCoroutine has no yield before its last line, so the whole setup runs inside this
		// call and isSetup_ is true before the first Update.
		StartCoroutine( SetupCoroutine() );
	}

	// セットアップ.
	private IEnumerator SetupCoroutine()
	{
		// 準備完了待ち.
		isSetup_ = false;

		// イベント用バナーの設定
		bannerList_ = new List<MenuHomePageBannerImage>();
		EventMasterData[] eventMasters = ResourceLoader.LoadAll<EventMasterData>( string.Empty, ResourceLoader.DataFolder.Event );
		// Keeps only events whose StartDate is not after now and whose EndDate is not before now;
		// these come first in the page list.
		List<EventMasterData> eventList = eventMasters.Where( (master) => master.StartDate.CompareTo( DateTime.Now ) <= 0 && master.EndDate.CompareTo( DateTime.Now ) >= 0 ).ToList();
		if( eventBtn_ != null ) {
			eventBtn_.interactable = true;
		}
		foreach( var master in eventList ) {
			// The page number is the list count before adding, so it equals the entry's index in
			// bannerList_.
			var bannerData = new MenuHomePageBannerImageEvent( master, bannerList_.Count, master.bannerImageName_ );
			bannerList_.Add( bannerData );
		}
		
		// マスターからデータを取得.
		BannerMasterDataBundle bannerMasters = BannerMasterDataBundle.Load();
		List<BannerMasterData> bannerList = bannerMasters.values_.Where( ( master ) => master.beginDate_.DateTime.CompareTo( DateTime.Now ) <= 0 && master.endDate_.DateTime.CompareTo( DateTime.Now ) >= 0 ).ToList();

		// ソート（降順）
		bannerList.Sort( ( BannerMasterData a, BannerMasterData b ) =>
		{
			// Banner-master entries are ordered by priority_ through MenuProperty.Descending and
			// follow the events.
			return MenuProperty.Descending( a.priority_, b.priority_ );
		});

		// ページ データリスト作成.
		foreach( var beginnerMaster in bannerList ) {
			MenuHomePageBannerImage data = null;
			switch( beginnerMaster.jumpType_ ) {
				case BannerJump.None:	// ジャンプなし.
					data = new MenuHomePageBannerImageNone( bannerList_.Count, beginnerMaster.sprite_ );
					break;
				case BannerJump.Help:	// ヘルプ.
					// Help banners open the address stored under the MenuOptionHelpURL text key,
					// not the banner's own jumpValue_.
					data = new MenuHomePageBannerImageURL( MixedTextMasterData.GetValue("MenuOptionHelpURL"), bannerList_.Count, beginnerMaster.sprite_ );
					break;
				case BannerJump.URL:	// URL指定.
					data = new MenuHomePageBannerImageURL( beginnerMaster.jumpValue_, bannerList_.Count, beginnerMaster.sprite_ );
					break;
				default:				// シーン遷移.
					// Every other jump type is a scene transition that carries jumpType_ and
					// jumpValue_.
					var tmp = new MenuHomePageBannerImageTransition( beginnerMaster.jumpType_, beginnerMaster.jumpValue_, bannerList_.Count, beginnerMaster.sprite_ );
					// A beginner-pack transition is dropped once the user has bought the pack.
					// Because page numbers come from bannerList_.Count, skipping it leaves no gap.
					if( !tmp.IsBegginerPack || !LoadUserData.User.IsBoughtBegginerPack ) {
						data = tmp;
					}
					break;
			}
			if( data == null ) {
				continue;
			}

			bannerList_.Add( data );
		}

		// ページ アイコン制御.
		Transform posBanner = this.transform.parent.Find( "PosBanner" );
		RectTransform posBannerRt = posBanner as RectTransform;

		pageControl_ = new MenuHomeBannerPageControl( bannerList_, this.gameObject.transform );

		// バナー表示制御.
		bannerControl_ = new MenuHomeBannerControl( bannerList_.Count, posBanner );

		// 自動スワイプするタイミング.
		timeWatch_ = new MenuTimeWatcher( Sec2MilliSec( waitTime_ ) );

		// バナー配列要素番号.
		bannerIndex_ = 0;

		// バナー画像の大きさ.
		bannerSize_ = posBannerRt.sizeDelta;

		// イベントを受け取る.
		panel_ = new MenuPanelObject( posBanner, "BannerSwipePanel", Vector3.zero, bannerSize_, new Color( 1.0f, 1.0f, 1.0f, 0.0f ) );
		// The transparent panel over the banner area receives drag input, and is moved to last
		// sibling so it sits above the banner slots.
		swipe_ = panel_.Object.AddComponent<MenuSwipeComponent>();

		// 一番手前に持ってくる.
		panel_.Object.transform.SetAsLastSibling();

		// 同じバナーの表示のタイムカウンタ.
		denTime_ = 1.0f;

		// 動作中.
		isMoving_ = false;

		// スワイプ操作をしているか.
		isDragOn_ = false;

		// 周りのバナーにデータを設定.
		int[] pageIndex = new[] { 0, 1, pageControl_.BannerImage.Count - 1 };
		// The first three slots get pages 0, 1 and the last page. The clamp keeps short lists in
		// range: with one page, Clamp(1, 0, 0) gives 0, so every slot shows page 0.
		for( int i = 0; i < bannerControl_.Banner.Length; i++ ) {
			// With an empty page list the slots are left without data.
			if( pageControl_.BannerImage.Count <= 0 ) {
				continue;
			}

			// データを設定する.
			int index = Mathf.Clamp( pageIndex[i], 0, pageControl_.BannerImage.Count - 1 );
			MenuHomePageBannerImage img = pageControl_.BannerImage[index];
			bannerControl_.Banner[i].SetBannerImage( img );
			bannerControl_.Banner[i].SetSideBannerClickEvent( SideBannerClickEvent );
		}

		// 矢印を次に前にの画面の上に持ってくる.
		Transform posArrow = this.transform.parent.Find( "BannerArrow" );
		// Arrow graphics stop taking raycasts so that pointer input reaches whatever lies beneath
		// them.
		Graphic[] graphics = posArrow.GetComponentsInChildren<Graphic>();
		foreach( var graphic in graphics ) {
			graphic.raycastTarget = false;
		}

		// タイムカウンタの初期化と開始.
		ResetTimeWatcher();

		isSetup_ = true;

		yield return null;
	}

	// 更新処理.
	private void Update()
	{
		// Nothing runs until setup has built the controls.
		if( !isSetup_ ) {
			return;
		}

		// バナーが回転しているか
		if( pageControl_.SymbolCount > 0 ) {
			// SymbolCount is 0 when there are fewer than two pages, so a single banner never
			// rotates.
			BannerMove();
		}

		// バナーが正面にスワイプされていた場合の表示切替.
		SwitchBanner();

		// リサイズ.
		foreach( var banner in bannerControl_.Banner ) {
			if( banner == null ) {
				continue;
			}
			// Both the collect and normal images of each slot are forced to the PosBanner size
			// every frame.
			var collectT = banner.CollectBanner.transform as RectTransform;
			collectT.sizeDelta = bannerSize_;
			var normalT = banner.NormalBanner.transform as RectTransform;
			normalT.sizeDelta = bannerSize_;
		}

		// ドラッグ終了で画面に変化無し
		if( isDragOn_ && !swipe_.IsDragOn && !isMoving_ ) {
			// A drag that ended this frame, with no slide running and a zero swipe rate, counts as
			// a tap on the front banner.
			if( swipe_.Rate.x == 0.0f && bannerList_.Count > 0 ) {
				// 遷移.
				SelectBanner();
			}
		}
		// ドラッグ状態の保存
		isDragOn_ = swipe_.IsDragOn;
	}

	// バナーの移動.
	private void BannerMove()
	{
		// バナーのスワイプ移動
		if( swipe_.IsDragOn ) {
			BannerMoveSwipe();
			// While dragging, the slide speed is set to swipeMoveTime_, so the slide that
			// continues after release uses it too.
			denTime_ = swipeMoveTime_;
		}
		else if( isMoving_ && !BannerMoveAuto() ) {
			// BannerMoveAuto returned false, meaning the front slot has landed on 0 or ±1. The
			// swipe is then cleared and re-enabled, and the wait timer restarts.
			isMoving_ = false;
			swipe_.ClearRate();
			swipe_.IsEnable = true;
			ResetTimeWatcher();
		}

		// 一定時間のウエイト後にバナー移動
		BannerMoveByWaitTime();

		// 表示中のバナー配列要素番号の更新.
		int add = 0;
		// A Rate of +1 moves the front index to the previous slot and -1 to the next. For example,
		// with 3 slots and bannerIndex_ 2, a Rate of -1 gives 3, which wraps to 0.
		if( bannerControl_.Banner[bannerIndex_].Rate >= 1.0f ) {
			add = -1;
		}
		else if( bannerControl_.Banner[bannerIndex_].Rate <= -1.0f ) {
			add =  1;
		}

		// バナー番号を進める.
		if( add != 0 ) {
			bannerIndex_ += add;
			if( bannerIndex_ >= bannerControl_.Banner.Length ) {
				bannerIndex_ = 0;
			}
			else if( bannerIndex_ < 0 ) {
				bannerIndex_ = bannerControl_.Banner.Length - 1;
			}
			// The page symbol index moves by the same step as the slot index.
			pageControl_.Update( pageControl_.PageSymbol.SymbolIndex + add );
		}
	}

	// バナー移動 (スワイプ).
	private void BannerMoveSwipe()
	{
		// タイムカウンタのリセット.
		ResetTimeWatcher();

		// 加算値取得.
		float add = swipe_.AddRate.x;

		// int変換.
		int size = (int)( add * 100 );
		
		// 小数を排除して0ならreturnする.
		if( size == 0 ) {
			// AddRate.x is scaled by 100 and truncated, so changes under 0.01 are ignored; for
			// example, 0.004 gives 0.4, which truncates to 0.
			return;
		}

		// バナーが1枚しか登録されていない場合スワイプ不能.
		if( bannerControl_.Banner.Length <= 1 ) {
			return;
		}

		// 回転フラグ.
		isMoving_ = true;

		// 自動操作フラグ.
		swipe_.IsEnable = false;

		// バナー制御のZ値.
		foreach( var banner in bannerControl_.Banner ) {
			// All slots shift by the same amount, so their spacing is kept.
			banner.Update( banner.Rate + add );
		}
	}

	// バナー移動 (自動).
	private bool BannerMoveAuto()
	{
		bool res = true;

		// The slide continues in the direction of the front slot's current Rate. A Rate of exactly
		// 0 leaves nothing to slide and ends the move.
		float bRate =  bannerControl_.Banner[bannerIndex_].Rate;
		if( bRate == 0.0f ) {
			return false;
		}

		float deltaRate = 1.0f;
		if( denTime_ > 0.0f ) {
			// The step is this frame's share of a full Rate unit. With denTime_ 1.25 and a 0.02 s
			// frame it is 0.016, so a full step takes about 62 frames; when denTime_ is 0 or
			// below, the step is 1.
			deltaRate = Time.deltaTime / denTime_;
		}
		if( bRate < 0.0f ) {
			deltaRate = -deltaRate;
		}
		float resRate = bRate + deltaRate;

		// A step that would cross 0 is cut so that it lands exactly on 0, which ends the slide.
		if( ( resRate >= 0.0f && bRate < 0.0f ) || ( resRate <= 0.0f && bRate > 0.0f ) ) {
			deltaRate = -bRate;
			res = false;
		}
		else if( resRate >= 1.0f || resRate <= -1.0f ) {
			// A step that would pass ±1 is cut to land exactly on it. For example, bRate -0.99
			// plus a step of -0.016 gives -1.006, so the step becomes (1 - 0.99) * -1 = -0.01 and
			// the slide ends.
			int dir = resRate > 0.0f ? 1 : -1;
			deltaRate = ( 1.0f - Mathf.Abs( bRate ) ) * dir;
			res = false;
		}
		
		// バナー制御のZ値.
		foreach( var banner in bannerControl_.Banner ) {
			banner.Update( banner.Rate + deltaRate );
		}

		// True while the slide must continue on the next frame.
		return res;
	}
	
	// バナー表示切替.
	private void SwitchBanner()
	{
		// バナーが1枚以下しか登録されていない場合何もしない.
		if( bannerControl_.Banner.Length <= 1 ) {
			return;
		}

		// バナー操作制御のZ値
		for( int i = 0; i < bannerControl_.Banner.Length; i++ ) {
			// A slot reporting IsSwitch takes new page data from its neighbour, so a few slots can
			// cycle through any number of pages.
			var banner = bannerControl_.Banner[i];

			// 表示切替.
			if( banner.IsSwitch ) {
				// 表示しているバナーの数値を取得.
				int bannerNo = banner.BannerImage.PageNo;

				// With Rate above 0, the slot takes the page after its left neighbour's page,
				// wrapping to 0. For example, with 5 pages and the neighbour on page 4, 5 wraps to
				// 0.
				if( banner.Rate > 0.0f ) {  // 左からやってくる.
					int bannerForwardIndex = i - 1;
					if( bannerForwardIndex < 0 ) {
						bannerForwardIndex = bannerControl_.Banner.Length - 1;
					}
					bannerNo = bannerControl_.Banner[bannerForwardIndex].BannerImage.PageNo + 1;
					if( bannerNo >= pageControl_.BannerImage.Count ) {
						bannerNo = 0;
					}
				}
				else {  // 右からやってくる.
					// Otherwise the slot takes the page before its right neighbour's page,
					// wrapping to the last page.
					int bannerBackwardIndex = i + 1;
					if( bannerBackwardIndex >= bannerControl_.Banner.Length ) {
						bannerBackwardIndex = 0;
					}
					bannerNo = bannerControl_.Banner[bannerBackwardIndex].BannerImage.PageNo - 1;
					if( bannerNo < 0 ) {
						bannerNo = pageControl_.BannerImage.Count - 1;
					}
				}

				// データを設定する.
				banner.SetBannerImage( pageControl_.BannerImage[bannerNo] );
			}
		}
	}

	// 自動バナー移動.
	private void BannerMoveByWaitTime()
	{
		// A slide that is already running keeps its own timing.
		if( isMoving_ == true)
		{
			// 移動中なら処理しない.
			return;
		}

		// バナーが1枚以下しか登録されていない場合何もしない.
		if( bannerControl_.Banner.Length <= 1 ) {
			return;
		}

		// バナー 表示時間チェック.
		if( timeWatch_.IsEqualOver() ) {
			// タイムカウンタのリセット.
			ResetTimeWatcher();

			// 回転フラグ.
			isMoving_ = true;

			// 自動操作フラグ.
			swipe_.IsEnable = false;

			// スワイプ移動時間設定.
			denTime_ = autoMoveTime_;

			// 回転量.
			float deltaRate = Time.deltaTime;
			if( denTime_ > 0.0f ) {
				deltaRate = Time.deltaTime / denTime_;
			}

			// バナー制御のZ値.
			foreach( var banner in bannerControl_.Banner ) {
				// The first step is negative, so BannerMoveAuto carries the front slot on to -1
				// and the front index advances by one.
				banner.Update( banner.Rate - deltaRate );
			}
		}
	}

	// イベントボタンの設定.
	public void SetEventButton( Button eventBtn )
	{
		// The button is only stored here; Start and SetupCoroutine read it to disable and
		// re-enable it.
		eventBtn_ = eventBtn;
	}

	// 側面バナー クリック.
	private void SideBannerClickEvent( float rate )
	{
		// バナーが1枚しか登録されていない場合スワイプ不能.
		if( bannerControl_.Banner.Length <= 1 ) {
			return;
		}

		// Clicks that arrive during a slide are ignored.
		if( isMoving_ ) {
			return;
		}
		isMoving_ = true;

		// タイムウォッチをリセット.
		ResetTimeWatcher();

		// スワイプ速度.
		denTime_ = swipeMoveTime_;

		// スワイプ操作無効.
		swipe_.IsEnable = false;

		// バナー制御のZ値.
		float deltaRate = -0.1f * Mathf.Sign( rate );
		// A small step against the sign of rate starts the slide. A positive rate gives -0.1,
		// which BannerMoveAuto then carries to -1.
		foreach( var banner in bannerControl_.Banner ) {
			banner.Update( banner.Rate + deltaRate );
		}
	}

	// バナー選択.
	private void SelectBanner()
	{
		// ページ画像.
		MenuHomePageBannerImage pageImage = bannerControl_.Banner[bannerIndex_].BannerImage;
		
		// ページ一覧.
		MenuHomePageBannerImage pageData = bannerList_[pageImage.PageNo];
		// PageNo indexes bannerList_ directly. Any type id other than the three listed does
		// nothing.
		switch( pageData.GetTypeId() ) {
			case MenuHomePageBannerImage.Type.Event:		// イベント.
				SelectEventBanner( pageData as MenuHomePageBannerImageEvent );
				break;
			case MenuHomePageBannerImage.Type.Transition:	// メニュー遷移.
				SelectTransitionBanner( pageData as MenuHomePageBannerImageTransition );
				break;
			case MenuHomePageBannerImage.Type.URL:			// WEBページ.
				SelectURLBanner( pageData as MenuHomePageBannerImageURL );
				break;
		}
	}

	/// <summary>
	/// イベント選択バナー選択
	/// </summary>
	private void SelectEventBanner( MenuHomePageBannerImageEvent bannerData )
	{
		if( bannerData == null ) {
			return;
		}

		// イベント期間外の場合.
		EventMasterData eventMasterData = bannerData.MasterData;
		// The event period is checked again at tap time. An expired event plays the OK sound,
		// shows the expiry dialog and then loads the title.
		if( eventMasterData.StartDate.CompareTo( DateTime.Now ) > 0 ||
			eventMasterData.EndDate.CompareTo( DateTime.Now ) < 0 ) {
			AudioManager.PlaySe( Se.SOk, -1 );
			StartCoroutine( ShowDialogAfterGotoTitle() );
			return;
		}

		// イベントデータ
		MenuEventData eventData = new MenuEventData( bannerData.MasterData, true );

		// 引数設定
		MenuEventManager.DeliverParam param = new MenuEventManager.DeliverParam( eventData );
		// DeliverObject is set before LoadStart is called, and the OK sound plays only when
		// LoadStart returns true.
		SingletonBehaviour<MenuManager>.Instance.DeliverObject = param;

		// イベント選択画面へ遷移する.
		if( MenuManager.LoadStart( MenuManager.Scene.EventSelect ) ) {
			AudioManager.PlaySe( Se.SOk, -1 );
		}
	}

	/// <summary>
	/// メニュー間遷移バナー選択
	/// </summary>
	private void SelectTransitionBanner( MenuHomePageBannerImageTransition bannerData )
	{
		if( bannerData == null ) {
			return;
		}

		// 引数設定
		SingletonBehaviour<MenuManager>.Instance.DeliverObject = bannerData.DeliverObject;

		// ゲーム外画面へ遷移する.
		if( MenuManager.LoadStart( bannerData.SceneId ) ) {
			// As with events, the sound plays only when LoadStart returns true.
			AudioManager.PlaySe( Se.SOk, -1 );
		}
	}

	/// <summary>
	/// URL遷移バナー選択
	/// </summary>
	private void SelectURLBanner( MenuHomePageBannerImageURL bannerData )
	{
		if( bannerData == null) {
			return;
		}

		// WEBページへジャンプする	
		AudioManager.PlaySe( Se.SOk, -1 );
		// The OK sound plays before the page is opened.
		MenuOpenURL.OpenArgumentUrl( bannerData.URL );
	}

	// 秒数をミリ秒に変換.
	private double Sec2MilliSec( float sec )
	{
		// For example, 4.0 s gives 4000.0 ms.
		return sec * 1000.0;	// 1秒でミリ秒を取得.
	}

	// 時間計測をリセットする.
	private void ResetTimeWatcher()
	{
		// オブジェクトをリセットして開始する.
		timeWatch_.SetThreshold( Sec2MilliSec( waitTime_ ) );
		// The threshold is read again from waitTime_ before the count restarts.
		timeWatch_.Set();
	}
	
	// メニュー画面のダイアログを表示する.
	private IEnumerator ShowDialogAfterGotoTitle()
	{
		// ダイアログのタイトルとメッセージ文を設定
		string title = MixedTextMasterData.GetValue( "MenuExpireMsgTitle" );
		// Both dialog texts come from text master keys, and the title scene is loaded only after
		// the dialog's coroutine finishes.
		string message = MixedTextMasterData.GetValue( "MenuExpireMsg" );

		// タイトルで表示するダイアログの生成
		yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOk( title, message, null, null );

		// タイトルへ遷移する
		MenuManager.LoadStart( MenuManager.Scene.GotoTitle );
	}
}
