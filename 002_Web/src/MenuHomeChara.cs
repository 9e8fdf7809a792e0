/*
 * Shows the three party characters on the home screen at a centre, left and right position and
 * turns them with horizontal swipes. Awake maps each Pos to its scene transform and images. Start
 * records each position's default layout, creates a MenuHomeCharaMove for each position and loads
 * the current party's sprites. Each frame, MenuHomeCharaDrag classifies the input, and this class
 * grows or decays the shared swipe rate, plays a voice on a tap or opens the detail view on a long
 * press. It then re-orders siblings so the character lowest on screen is drawn on top and counts
 * as the front one.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuHomeChara : MonoBehaviour {
	public enum Pos {
		Center = 0,
		Right = 1,
		Left = 2,
		Max = 3,
	}
	/// <summary>
	/// Amount added to or taken from the swipe rate each frame in ControlRate. At 0.025, a rate of
	/// 0 needs 40 frames to reach 1.
	/// </summary>
	[SerializeField] private float		curveSpeed_ = 0.025f;

	[SerializeField] public Vector2		frontCurvePos   = new Vector2( 2.0f, -0.75f );
	[SerializeField] public Vector2		backCurvePos    = new Vector2( 0.0f, 0.5f );
	[SerializeField] public float		scaleOffset_	= 1.0f;
	
	private MenuSwipeComponent			swipe_;
	private MenuPanelObject				panel_;
	/// <summary>
	/// Set once the slide sound has played for the current step. It blocks the voice and the detail
	/// view until the rate completes the step.
	/// </summary>
	private bool						isCallSlideSe_;
	private bool						isShowDetail_;
	private MenuHomeCharaDrag			drag_;

	private class ImageBundle
	{
		public Image circle_;
		public Image chara_;
		public ImageBundle( Image chara, Image circle )
		{
			chara_  = chara;
			circle_ = circle;

			chara_ .raycastTarget = false;
			circle_.raycastTarget = false;
		}
	}

	private class Impl {
		public Transform		pos_;
		public ImageBundle		image_;
		public MenuHomeCharaMove move_;
		
		public DefParam			def_;
		public Pos				posId_;
		
		public MenuCharacterData charaData_;
	}

	public class DefParam {
		public Vector3 position_;
		public Vector3 scale_;

		public Vector4 circle_;
		public Vector4 character_;

		public DefParam() {
		}
		
		public void SetParam( Transform trans, Image circle, Image chara ) {
			position_ = new Vector3( trans.position.x, trans.position.y, trans.position.z );
			scale_    = new Vector3( trans.localScale.x, trans.localScale.y, trans.localScale.z );

			circle_ = new Vector4( circle.color.r, circle.color.g, circle.color.b, circle.color.a );
			character_ = new Vector4( chara.color.r, chara.color.g, chara.color.b, chara.color.a );
		}
	}
	
	/// <summary>
	/// Indexed by the Pos value, so Center, Right and Left sit at 0, 1 and 2.
	/// </summary>
	Impl[] impls_;

	Impl frontCharacter_;

	private void Awake(){
		impls_ = new Impl[(int)Pos.Max];

		var leftPos = new Impl();
		leftPos.posId_ = Pos.Left;
		impls_[(int)leftPos.posId_] = leftPos;

		var rightPos = new Impl();
		rightPos.posId_ = Pos.Right;
		impls_[(int)rightPos.posId_] = rightPos;

		var centerPos = new Impl();
		centerPos.posId_ = Pos.Center;
		impls_[(int)centerPos.posId_] = centerPos;

		// The {0:00} format pads the Pos value, so Left (2) looks for PosChara02.
		string name = string.Format( "PosChara{0:00}", (int)leftPos.posId_ );
		leftPos.pos_ = transform.Find( name );

		name = string.Format( "PosChara{0:00}", (int)rightPos.posId_ );
		rightPos.pos_ = transform.Find( name );

		name = string.Format( "PosChara{0:00}", (int)centerPos.posId_ );
		centerPos.pos_ = transform.Find( name );

		centerPos.image_ = new ImageBundle( centerPos.pos_.Find( "DummyChara00"  ).GetComponent<Image>(),
											centerPos.pos_.Find( "MagicCircle00" ).GetComponent<Image>());
		// Character images start hidden and are shown once their sprite loads.
		centerPos.image_.chara_ .gameObject.SetActive( false );

		rightPos.image_ = new ImageBundle(  rightPos.pos_.Find( "DummyChara01"  ).GetComponent<Image>(),
											rightPos.pos_.Find( "MagicCircle01"  ).GetComponent<Image>() );
		rightPos.image_.chara_ .gameObject.SetActive( false );

		leftPos.image_ = new ImageBundle(   leftPos.pos_.Find( "DummyChara02"  ).GetComponent<Image>(),
											leftPos.pos_.Find( "MagicCircle02"   ).GetComponent<Image>() );
		leftPos.image_.chara_ .gameObject.SetActive( false );
	}

	void Start()
	{
		// スワイプ用パネル作成
		panel_ = new MenuPanelObject( transform, "CharacterSwipePanel", new Vector3( 0.0f, 132.0f, 0.0f ), new Vector2(640.0f, 498.0f), new Color(1.0f, 1.0f, 1.0f, 0.0f) );
		
		swipe_ = panel_.Object.AddComponent<MenuSwipeComponent>();

		// ボタンオブジェクト作成
		var buttonObject = new GameObject("ButtonObject");
		buttonObject.transform.SetParent( transform );
		buttonObject.transform.localPosition = Vector3.zero;
		// A zero-scale, non-interactable button whose LongPressSecond MenuHomeCharaDrag uses to
		// time the long press.
		buttonObject.transform.localScale = Vector3.zero;
		var button = buttonObject.AddComponent<ExButton>();
		button.interactable = false;	// 押し込み処理で変更.

		// 移動管理
		drag_ = new MenuHomeCharaDrag( button, swipe_ );

		for( int i = 0; i < impls_.Length; ++ i )
		{
			var impl = impls_[i];
			impl.def_ = new DefParam();

			// Defaults are captured from the transforms and image colours as found at Start,
			// before the move objects are created.
			SetDefParam(impl.posId_, impl.pos_, impl.image_);
		}

		for( int i = 0; i < impls_.Length; ++i ) {
			 var impl = impls_[i];
			impl.move_ = new MenuHomeCharaMove( this, impl.pos_, impl.image_.chara_, 
													 impl.image_.circle_, impl.posId_ );
		}
		
		// 表示する八百万の情報を取得.
		var userData = Singleton<LoadUserData>.Instance.Data;

		// 現在選択中のパーティ番号を使う.
		int selectedPartyIndex = Singleton<MenuLocalDataUtility>.Instance.GetCurrentPartyIndex();

		var partyData = userData.PartyList[selectedPartyIndex];
		for( int i = 0; i < partyData.YaorozuList.Length; ++ i ) {
			var impl = impls_[i];

			// Party slot and position share an index through posId_. An empty slot hides that
			// position's character image.
			var data = partyData.YaorozuList[(int)impl.posId_];
			if( data != null ) {
				impl.charaData_= data;
				LoadImage( impl.image_.chara_, data.Data.MasterId );
			} else {
				impl.charaData_ = null;
				impl.image_.chara_.gameObject.SetActive( false );
			}
		}
		
		// Center counts as the front character until PositionSort runs.
		frontCharacter_ = impls_[(int)Pos.Center];
		isShowDetail_ = false;
		isCallSlideSe_ = false;
	}

	void Update()
	{
		// While the detail view is open, input is ignored until the view reports back. It is then
		// closed and destroyed, and swiping is re-enabled.
		if( isShowDetail_ )
		{
			MenuYaorozuDetail detail = SingletonBehaviour<MenuManager>.Instance.YaorozuDetail;
			if (detail.IsBack)
			{
				detail.ClearBackFlag();
				detail.SetActive( false );
				SingletonBehaviour<MenuManager>.Instance.DestroyYaorozuDetail();
				isShowDetail_ = false;
				swipe_.IsEnable = true;
			}
			return;
		}
		
		drag_.Update();
		switch( drag_.ResultId )
		{
			case MenuHomeCharaDrag.Result.ControlRate:
				ControlRate();
				break;
			case MenuHomeCharaDrag.Result.PlayVoice:
				if( !isCallSlideSe_ ) {
					PlayVoice();
				}
				break;
			case MenuHomeCharaDrag.Result.ShowDetail:
				if (!isShowDetail_ && !isCallSlideSe_)
				{
                    // キャラクターが空白のスロットはタップ出来ないようにする
                    if( frontCharacter_.charaData_ != null ) {
						AudioManager.PlaySe( Se.SOk, -1 );
						var such = SingletonBehaviour<MenuManager>.Instance.CreateYaorozuDetail();
						such.Initialize( MenuYaorozuDetail.Mode.Default );
						such.SetYaorozuData( frontCharacter_.charaData_ );
						such.SetActive( true );
						isShowDetail_ = true;
						swipe_.IsEnable = false;
					}
                    
					// The drag state is cleared even over an empty slot, so the same long press
					// does not fire again on the next frame.
					drag_.Clear();
				}
				break;
		}

		foreach( var pos in impls_ ) {
			// Every position is placed from the same swipe rate.
			pos.move_.Update( swipe_.Rate.x );
		}
		
		// A rate of ±1 is a finished step. It is reset to 0, and the slide sound may play again.
		if (swipe_.Rate.x >= 1.0f || swipe_.Rate.x <= -1.0f) {
			swipe_.SetRate(0.0f, swipe_.Rate.y);
			isCallSlideSe_ = false;
		}
		
		PositionSort();
	}

	private void PositionSort() {
		if (swipe_.Rate.x == 0f) {
			return;
		}
		
		var copy = new Impl[ impls_.Length ];
		impls_.CopyTo( copy, 0 );
		// The comparer puts higher y first. The loop therefore leaves the lowest character as last
		// sibling, drawn on top, and it becomes frontCharacter_.
		System.Array.Sort( copy, (Impl a, Impl b) => {
			 return a.pos_.position.y <= b.pos_.position.y ? 1 : -1;
		} );

		foreach ( Impl arr in copy) {
			arr.pos_.SetAsLastSibling();
		}
		// 最も手前のキャラ.
		frontCharacter_ = copy[copy.Length - 1];
	}
	
	private void ControlRate() {
		// Direction and size are handled separately so the clamp to 0..1 keeps the sign. For
		// example, a rate of -0.5 while moving becomes -0.525.
		float dir  = swipe_.Rate.x >= 0f ? 1f : -1f;
		float rate = Mathf.Abs( swipe_.Rate.x );

		// スワイプレートの更新
		if ( MenuSwipeComponent.IsMoveCheck( rate, swipe_.LastDragSecond ) ) {
			if( !isCallSlideSe_ ) {
				isCallSlideSe_ = true;
				AudioManager.PlaySe( "SSlide", -1 );
			}
			rate += curveSpeed_;
		}
		else {
			rate -= curveSpeed_;
		}
		rate = Mathf.Clamp( rate, 0f, 1f );
		swipe_.SetRate( rate * dir, swipe_.Rate.y );
	}

	private void PlayVoice() {
		if( frontCharacter_.charaData_ == null ) {
            return;
        }

		int masterId = frontCharacter_.charaData_.Data.MasterId;
		AudioManager.PlayVoice( masterId, Voice.CharaSpeech, 0 );
	}

	private void LoadImage( Image image, int masterId ) {
		System.Action<Sprite> action = ( Sprite img ) => {
			image.gameObject.SetActive( true );
			image.sprite = img;
		};
		// The image is shown only when the async load returns the sprite.
		ResourceLoader.LoadAsync<Sprite>( masterId, action, ResourceLoader.DataFolder.ChaImage );
	}

	public DefParam GetDefParam( Pos id ) {
		// Returns the stored object, so SetDefParam writes into the entry kept in impls_.
		return impls_[(int) id].def_;
	}

	private void SetDefParam( Pos id, Transform trans, ImageBundle image ) {
		DefParam param = GetDefParam( id );
		param.SetParam( trans, image.circle_, image.chara_ );
	}
}
