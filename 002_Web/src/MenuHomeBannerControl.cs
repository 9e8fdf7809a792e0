/*
 * Builds and places the home page banners. MenuHomeBannerControl creates one or three
 * MenuHomeBanner objects from two cached prefabs and sets them at rates 0, 1 and -1. Each
 * MenuHomeBanner moves a collect banner and a normal banner together along a curve driven by a
 * signed rate. Rates beyond ±1.5 wrap around, and IsSwitch flags the wrap. SetBannerImage picks
 * which of the two banners is shown, and a click on a side banner passes its rate to a registered
 * handler.
 */
using UnityEngine;
using UnityEngine.UI;
using starling;

//-------------------------------------------------------------
public class MenuHomeBannerControl {
	//---------------------------------------------------------
	private CachedGameObject cacheNor_ = new CachedGameObject("UI/_Common/Banner/BannerImage" );
	private CachedGameObject cacheCol_ = new CachedGameObject("UI/_Common/Banner/BannerPrate" );

	//---------------------------------------------------------
	public MenuHomeBannerControl( int count, Transform trans ) {
		//---
		if( count > 0 ) { count = ( count >= 2 ) ? 3 : 1; }
		// A positive count becomes 1 (for 1) or 3 (for 2 or more), filling the center, right and
		// left slots. A count of zero gives an empty array.
		Banner = new MenuHomeBanner[count];
		//
		var offset    = trans.GetComponent<MenuOffsetComponent>().Offset;
		// The midpoint uses half the x offset and 30% of the y offset; for example, an offset of
		// (100, 40, 0) gives (50, 12, 0).
		var midOffset = new Vector3( offset.x * 0.5f, offset.y * 0.3f, offset.z );
		float[] flags = new float[3] { 0f, 1f, -1f };
		for( int i = 0; i < count; ++i ) {
			var banner = new MenuHomeBanner( trans, cacheNor_.I, cacheCol_.I, offset, midOffset );
			banner.CollectBanner.name += ""+i;
			banner.NormalBanner .name += ""+i;
			// flags places banner 0 at the center (0), banner 1 on the right (1) and banner 2 on
			// the left (-1).
			banner.Update( flags[i] );
			Banner[i] = banner;
		}
	}
	//---------------------------------------------------------
	public MenuHomeBanner[] Banner { get; private set; }
}


//-------------------------------------------------------------
public class MenuHomeBanner {
	//---------------------------------------------------------
	private readonly Vector3        startPos_;
	private readonly Vector3        endPos_;
	private readonly Vector3        middlePos_;
	private TMPro.TextMeshProUGUI   collectNumText_;
	private TMPro.TextMeshProUGUI   collectMaxText_;
	private Image                   collectImg_;
	private Image                   normalImg_;
	private MenuHomePageBannerImage bannerImage_;
	private UnityEngine.Events.UnityAction<float> action_;
	//---------------------------------------------------------
	public MenuHomeBanner( Transform parent, GameObject normalOrg, GameObject collectOrg, Vector3 endPos, Vector3 middlePos ) {
		//---
		CollectBanner = MenuInstantiateObject.Instantiate( parent, collectOrg, "CollectBanner" );
		NormalBanner  = MenuInstantiateObject.Instantiate( parent, normalOrg,  "NormalBanner"  );
		//--- チュートリアル時サイドバナーのタップ判定変更
		Button	btn;

		btn = CollectBanner.AddComponent<Button>();
		btn.transition = Selectable.Transition.None;
		btn.onClick.AddListener( ProcSideBannerClickEvent );
		// Both banners share one click handler, which ignores the centered banner.
		btn = NormalBanner .GetComponent<Button>();
		btn.onClick.AddListener( ProcSideBannerClickEvent );
		//---
		action_ = null;
		//---
		collectNumText_ = CollectBanner.transform.Find("CollectionRate/TextSpace/Left") .GetComponent<TMPro.TextMeshProUGUI>();
		collectMaxText_ = CollectBanner.transform.Find("CollectionRate/TextSpace/Right").GetComponent<TMPro.TextMeshProUGUI>();
		startPos_       = new Vector3( 0,0,0 );
		endPos_         = endPos;
		middlePos_      = middlePos;
		Rate            = 0;
		//
		collectImg_ = CollectBanner.transform.Find("HomeBanner").GetComponent<Image>();
		normalImg_  = NormalBanner.GetComponent<Image>();
		//
		bannerImage_ = null;
	}

	//---------------------------------------------------------
	public GameObject CollectBanner { get; private set; }	// 収集バナー
	public GameObject NormalBanner  { get; private set; }	// 通常バナー
	public float      Rate          { get; private set; }
	public bool       IsSwitch      { get; private set; }
	public MenuHomePageBannerImage BannerImage { get { return bannerImage_; } }

	//---------------------------------------------------------
	public void Update( float rate ) {
		IsSwitch = false;
		//
		float r = Mathf.Abs(rate) - 1.5f;
		// Rates wrap with a period of 3 to stay inside ±1.5; for example, -1.6 becomes 1.4 and 1.6
		// becomes -1.4, each setting IsSwitch.
		if      ( rate < -1.5f ) {
			rate = 1.5f - r;
			IsSwitch = true;
		}
		else if ( rate >  1.5f ) {
			rate = r  - 1.5f;
			IsSwitch = true;
		}
		Rate = rate;
		//
		float x = Move( startPos_.x, middlePos_.x, endPos_.x, Rate );
		float y = Move( startPos_.y, middlePos_.y, endPos_.y, Mathf.Abs(Rate) );
		//---
		NormalBanner .transform.localPosition = new Vector3( x, y, startPos_.z );
		CollectBanner.transform.localPosition = new Vector3( x, y, startPos_.z );
	}
	//---------------------------------------------------------
	private static float Move( float s, float m, float e, float t ) {
		float result;
		// tt is t squared with the sign of t. The quadratic passes through s at t=0, m at t=0.5
		// and e at t=1, and with s at zero it mirrors to -m and -e for negative t.
		float tt  = t * t * Mathf.Sign( t );
		float ss3 = s * 3;
		float mm4 = m * 4;
		float D = s;
		float C = mm4 - e - ss3;
		float B = ( e + s ) * 2.0f - mm4;
		float A = B  * tt + C * t + D;
		result = A;
		return result;
	}

	//---------------------------------------------------------
	public void SetBannerImage( MenuHomePageBannerImage bannerImage ) {
		bannerImage_ = bannerImage;
		switch( bannerImage_.GetTypeId() ) {
		case MenuHomePageBannerImage.Type.Event:
			CollectBanner.SetActive( true  );
			NormalBanner.SetActive (false );
			SetCollectInfo( bannerImage as MenuHomePageBannerImageEvent );
			break;
		default:
			CollectBanner.SetActive( false );
			NormalBanner.SetActive (true );
			break;
		}
		// Both images get the sprite, so either banner shows the same picture whichever one is
		// active.
		collectImg_.sprite = bannerImage.SpriteImage;
		normalImg_ .sprite = bannerImage.SpriteImage;
	}

	//---------------------------------------------------------
	private void SetCollectInfo( MenuHomePageBannerImageEvent bannerData ) {
		// The "as" cast gives null when the data is not the event subclass, and then the counts
		// are left unchanged.
		if( bannerData == null ) { return;}
		//---
		var comp = CollectBanner.AddComponent< MenuCoroutineComponent >();
		// This class is not a MonoBehaviour, so the counting coroutine is handed to a component
		// added to CollectBanner.
		comp.SetCoroutine( new MenuCoroutineFunc<MenuHomePageBannerImageEvent>( SetCollectInfoCoroutine, bannerData ) );
	}

	//---------------------------------------------------------
	private System.Collections.IEnumerator SetCollectInfoCoroutine( MenuHomePageBannerImageEvent bannerData ) {
		//---
		if( !MenuResidentData.CollectManager.IsSetup ) {
			yield return new WaitUntil( () => MenuResidentData.CollectManager.IsSetup );
		}
		MenuYaorozuCollectInfo info = MenuResidentData.CollectManager.GetInfo( bannerData.MasterData.id_ );
		// If the collect manager has no entry for the banner's id, both counts show 0.
		if( info == null ) {
			collectNumText_.text = "0";
			collectMaxText_.text = "0";
		}
		else {
			collectNumText_.text = info.NowCount.ToString();
			collectMaxText_.text = info.MaxCount.ToString();
		}
		yield break;
	}

	/// <summary> サイドバナークリックイベント登録 </summary>
	public void SetSideBannerClickEvent( UnityEngine.Events.UnityAction<float> action ) {
		action_ = action;
	}

	/// <summary> サイドバナークリックイベント実行 </summary>
	private void ProcSideBannerClickEvent() {
		// サイドバナーじゃない(中央バナー)とき
		if( Rate > -0.9f && Rate < 0.9f ) { return; }
		// 登録なし
		if( action_ == null ) {
			return;
		}

		// Only banners at or beyond ±0.9 reach this point, so the handler receives the side rate,
		// for example 1 for the right banner or -1 for the left one.
		action_.Invoke( Rate );
	}
}
