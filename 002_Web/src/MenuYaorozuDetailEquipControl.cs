/// <summary>
/// Runs the equipment panel of a character detail screen. Open and Close fire Animator triggers and
/// switch input on the open canvas group. There is one unit control per slot, up to
/// EquipmentData.MaxEquipmentCount, and each reports taps to ClickAction. A short tap on a slot, or
/// a press of the open button while the panel is open, triggers the change button. A long press
/// shows the equipment detail panel. The change button runs the function given to
/// SetEquipChangeAciton as a coroutine, and isModification_ blocks overlapping runs. SetOpenEnable,
/// the tutorial sequence and the mode decide which presses are honoured.
/// </summary>
public class MenuYaorozuDetailEquipControl
{
	private bool						isOpen_			= false;
	private UnityEngine.Transform		parent_			= null;

	//--------------------オブジェクトアクセス関連-------------------
	private UnityEngine.GameObject	rootObject_		= null;
	private UnityEngine.Animator		animator_		= null;
	/// <summary>
	/// blocksRaycasts is on only while open, so slot names and the change button take taps only
	/// then.
	/// </summary>
	private UnityEngine.CanvasGroup	canvasGrp_		= null;	//開閉ボタンの不透明度設定用
	private ExButton					openBtn_		= null;
	private ExButton					changeBtn_		= null;
	//------------------------------------------------------------

	//----------------------データ関連----------------------------
	private MenuYaorozuDetailEquipUnitControl[]	units_ = null;
	//------------------------------------------------------------

	//--------------------モード-------------------------
	private MenuYaorozuDetail.Mode	modeId_;
	//---------------------------------------------------

	//------------------各パネル-----------------------------
	private MenuEquipmentDetailControl detailCtrl_	= null;
	//---------------------------------------------------
	//----------------制御パラメータ-----------------------------
	private MenuYaorozuDetailTutorialControl.Sequence	tutorialSeqId_;
	/// <summary>
	/// While null, a change press only sets and clears isModification_.
	/// </summary>
	private System.Func<System.Collections.IEnumerator>	func_ = null;

	/// <summary>
	/// True while a change coroutine runs; change presses are ignored until it clears.
	/// </summary>
	private bool	isModification_		= false;
	/// <summary>
	/// When false, the open button does nothing.
	/// </summary>
	private bool	isEnable_			= true;
	//---------------------------------------------------


	public MenuYaorozuDetailEquipControl( UnityEngine.Transform parent )
	{
		parent_ = parent;

		var rootTransform = parent_.Find( "Equip" );
		rootObject_ = rootTransform.gameObject;

		animator_ = rootTransform.GetComponent<UnityEngine.Animator>();

		isOpen_ = false;
		openBtn_ = rootTransform.Find( "BtnEquip" ).GetComponent<ExButton>();
		openBtn_.onClick.AddListener(OpenButtonCallback);
		
		detailCtrl_ = new MenuEquipmentDetailControl();
		
		canvasGrp_ = rootTransform.Find("OpenCanvasGroup").GetComponent<UnityEngine.CanvasGroup>();

		units_ = new MenuYaorozuDetailEquipUnitControl[EquipmentData.MaxEquipmentCount];

		for( int count = 0; count < units_.Length; ++count )
		{
			// Slot paths count from 01: count 0 gives "TextEquipName01" and "Equip01", and {0:00}
			// pads to two digits.
			int unitCount = count + 1;
			string openPath		= string.Format( "OpenCanvasGroup/TextEquipName{0:00}", unitCount );
			string closePath	= string.Format( "CloseCanvasGroup/Equip{0:00}", unitCount );

			units_[count] = new MenuYaorozuDetailEquipUnitControl( rootTransform.Find( openPath ), rootTransform.Find( closePath ), ClickAction );
		}

		isModification_		= false;
		isEnable_			= true;

		func_ = null;
		// The change button sits under OpenCanvasGroup, so it follows the same open/close input
		// switch.
		var changeObj = canvasGrp_.transform.Find("BtnEquipChange");
		changeBtn_ = changeObj.GetComponent<ExButton>();
		changeBtn_.onClick.AddListener(EquipChangeCallback);
	}	// MenuYaorozuDetailEquipControl()

	//===========================================================================
	// プロパティ
	//===========================================================================

	public UnityEngine.Animator Animator
	{
		get
		{
			return animator_;
		}
	}	// Animator

	public bool IsOpen
	{
		get
		{ 
			return isOpen_;
		}
	}

	//===========================================================================
	// メソッド
	//===========================================================================

	// 装備キャラクタの編成を開く
	public void Open()
	{
		// The guards keep repeated calls from firing the same trigger twice.
		if( isOpen_ == true )
		{
			return;
		}

		isOpen_ = true;
		canvasGrp_.blocksRaycasts = true;
		animator_.SetTrigger("Open");
	}	// Open()

	// 装備キャラクタの編成を閉じる
	public void Close()
	{
		if( isOpen_ == false )
		{
			return;
		}

		isOpen_ = false;
		canvasGrp_.blocksRaycasts = false;
		animator_.SetTrigger("Close");

	}	// Close()

	//---------------------------------------------------------------
	private void OpenButtonCallback()
	{
		// Checked first, so SetOpenEnable(false) blocks the button in every mode.
		if (isEnable_ == false)
		{
			return;
		}

		//チュートリアル向け
		if (modeId_ == MenuYaorozuDetail.Mode.Tutorial)
		{
			//終了したら、何もしない
			if (tutorialSeqId_ == MenuYaorozuDetailTutorialControl.Sequence.Complete)
			{
				// Once the tutorial sequence is Complete, the open button is ignored in Tutorial
				// mode.
				return;
			}

			AudioManager.PlaySe(Se.SOk);	//再生が早いので、先に再生しておく
		}
		
		if( isOpen_ == true )
		{
			InvokeChangeButton();	//強制的に「次へ」を押下
		}
		else
		{
			this.Open();
		}
	}	// OpenButtonCallback()


	//-------------------------------------------------------------------

	public void Setup( YaorozuData data )
	{
		// Only as many slots as EquipmentStatus holds are filled, and the others keep their
		// previous contents. More entries than MaxEquipmentCount would overrun units_.
		for( int count = 0; count < data.EquipmentStatus.Length; ++count )
		{
			EquipmentData equipmentData = data.EquipmentStatus[count];
			units_[count].Set( new MenuEquipmentData(equipmentData) );
		}
	}	// Set()

	// 各装備スロットを押下した時のアクション
	private void ClickAction( MenuEquipmentData data, bool isLongTap )
	{
		// A long press on an empty slot, or on one whose Data is null, does nothing. Otherwise it
		// opens the detail panel, which is allowed to act only in Default mode.
		if( isLongTap == true )
		{
			// 装備データを持っていない
			if( data == null )
			{
				return;
			}

			// データ破損対策
			if( data.Data == null )
			{
				return;
			}

			//詳細情報パネル
			detailCtrl_.Show(data , (modeId_ == MenuYaorozuDetail.Mode.Default), null );

		}
		else
		{
			InvokeChangeButton();	//強制的に「次へ」を押下
		}
	}	// ClickAction()

	//------------------------------

	private void EquipChangeCallback()
	{
		// Ignored while a change coroutine is running.
		if( isModification_ == true )
		{
			return;
		}
		
		isModification_ = true;

		// The coroutine runs on a new component added to parent_.
		MenuCoroutineComponent comp = parent_.gameObject.AddComponent<MenuCoroutineComponent>();
		comp.SetCoroutine(new MenuCoroutineFunc(EquipChangeCoroutine));
	}	// EquipChangeCallback()
	
	// 装備更新処理
	private System.Collections.IEnumerator EquipChangeCoroutine()
	{
		isModification_ = true;
		
		if( func_ != null )
		{
			// Yields the enumerator that func_ returns; the flag is cleared only after this yield
			// resumes.
			yield return func_();
		}

		isModification_ = false;
	}	// EquipChangeCoroutine()
	
	/// <summary>
	/// 装備更新時に使用する関数を設定する
	/// TutorialのOn・Offを分けるためだけに使っているが、Sequenceで分けるのは製作者の負担が大きくなりそうなので、とりあえず実装しておく。
	/// </summary>
	/// <param name="func"></param>
	public void SetEquipChangeAciton( System.Func<System.Collections.IEnumerator> func )
	{
		// Replaces any earlier function; passing null makes change presses do nothing.
		func_ = func;
	}	// SetEquipChangeAciton()


	//-------------------------------------------------------------------

	//--------------------------------------------チュートリアル向け--------------------------------------------

	/// <summary>
	/// モードを設定する
	/// </summary>
	/// <param name="modeId"></param>
	public void SetMode(MenuYaorozuDetail.Mode modeId)
	{
		//装備詳細ダイアログのSE制御のためのパラメータを設定
		modeId_ = modeId;
		// In Tutorial mode the button has no click sound, because OpenButtonCallback plays SOk
		// itself.
		openBtn_.SetButtonSE((ExButton.SEType)((modeId_ == MenuYaorozuDetail.Mode.Tutorial) ? ExButton.SEType.None : ExButton.SEType.Click));
		// PictureBook mode hides the whole panel.
		rootObject_.SetActive(modeId_ != MenuYaorozuDetail.Mode.PictureBook);
		// In Simple mode the change button is not interactable, so InvokeChangeButton never fires
		// it.
		changeBtn_.interactable = (modeId_ != MenuYaorozuDetail.Mode.Simple);

	}	// SetMode()

	/// <summary>
	/// チュートリアル向けの処理
	/// </summary>
	/// <param name="seqId"></param>
	public void SetTutorialSequence(MenuYaorozuDetailTutorialControl.Sequence seqId)
	{
		// The sequence is stored only in Tutorial mode, so SetMode must run before this.
		switch (modeId_)
		{
		case MenuYaorozuDetail.Mode.Tutorial:
			tutorialSeqId_ = seqId;
			break;
		}
	} //SetTutorialSequence

	// 開閉ボタンに対し、押下を無効にするならfalseを設定する
	public void SetOpenEnable( bool isEnable )
	{
		isEnable_ = isEnable;
	}	// SetOpenEnable()

	private void InvokeChangeButton()
	{
		if( isModification_ == true )
		{
			return;
		}
		// Invoke calls the listeners directly, which runs EquipChangeCallback. This happens only
		// when no change is running and the button is interactable.
		if( changeBtn_.IsInteractable() == true )
		{
			changeBtn_.onClick.Invoke();
		}
	}	// InvokeChangeButton()

}	// MenuYaorozuDetailEquipControl
