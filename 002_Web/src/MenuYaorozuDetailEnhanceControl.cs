/// <summary>
/// Runs the enhance (MaterialCompound) button of a character detail screen and the enhance list it
/// opens. MakeEnhanceList must run before the button is pressed, because the coroutine uses
/// enhanceList_. A press starts ShowEnhanceListCoroutine on a component added to root_. In that
/// coroutine, an optional ready function may cancel. Otherwise the list is created and shown, and
/// the Back and Name objects are moved above it. The coroutine then waits until CloseEnhanceList
/// sets the close flag. After that it hides the list, runs the optional finish action and waits for
/// the list to finish hiding. Finally it destroys the list and refreshes the button text.
/// isShowEnhance_ stays true for the whole cycle, so presses during it are ignored.
/// </summary>
public class MenuYaorozuDetailEnhanceControl
{
	//--------------------モード-------------------------
	private MenuYaorozuDetail.Mode	modeId_;
	//---------------------------------------------------

	private MenuYaorozuEnhanceList	enhanceList_	= null;

	/// <summary>
	/// Stays null until MakeEnhanceList; SetEnhanceButtonInfo does nothing while it is null.
	/// </summary>
	private YaorozuData				yaorozuData_	= null;

	private UnityEngine.Transform root_			= null;
	private UnityEngine.Transform backRoot_		= null;
	private UnityEngine.Transform nameRoot_		= null;

	private ExButton enhanceBtn_		= null;
	private UnityEngine.GameObject enhanceDisable_	= null;

	/// <summary>
	/// If this returns false, the list is not opened and the button works again.
	/// </summary>
	private System.Func<bool> showReadyAction_		= null;
	private System.Action showFinishAction_			= null;

	private bool isShowEnhance_						= false;
	private bool isCloseEnhance_					= false;


	public MenuYaorozuDetailEnhanceControl( UnityEngine.Transform parent )
	{
		root_ = parent.Find( "MaterialCompound" );
		var rootObj = root_.gameObject;
		enhanceBtn_ = rootObj.GetComponent<ExButton>();
		enhanceBtn_.onClick.AddListener(ShowEnhanceList);

		// Shown or hidden by SetMode.
		enhanceDisable_ = enhanceBtn_.transform.Find("Disabled/Plate").gameObject;

		yaorozuData_ = null;

		isShowEnhance_ = false;
		isCloseEnhance_ = false;

		showReadyAction_ = null;
		showFinishAction_ = null;

		nameRoot_ = parent.Find("Name");
		backRoot_ = parent.Find("BtnBack");
	}	// MenuYaorozuDetailEnhanceControl()


	//===========================================================================
	// プロパティ
	//===========================================================================

	// 強化一覧表示中か？
	public bool IsShowEnhance
	{
		get
		{
			return isShowEnhance_;
		}
	}

	//===========================================================================
	// メソッド
	//===========================================================================
	
	/// <summary>
	/// 強化リストを作成する
	/// </summary>
	/// <param name="parent"></param>
	/// <param name="yaorozuData"></param>
	public void MakeEnhanceList(UnityEngine.Transform parent, YaorozuData yaorozuData)
	{
		yaorozuData_		= yaorozuData;
		enhanceList_		= new MenuYaorozuEnhanceList(parent, yaorozuData_);
	}	// MakeEnhanceList();

	/// <summary>
	/// 八百万強化ボタンの情報を設定する
	/// </summary>
	public void SetEnhanceButtonInfo()
	{
		if( yaorozuData_ == null )
		{
			return;
		}

		// 強化素材
		var rankText = root_.Find("Normal/TextCompound").GetComponent<TMPro.TextMeshProUGUI>();
		rankText.text = yaorozuData_.EnhancedRank.ToString();	// とりあえずランクを表示
	}	// SetEnhanceButtonInfo()

	// 強化一覧の表示
	public void ShowEnhanceList()
	{
		// A second press while the list is showing or closing is ignored, so at most one coroutine
		// runs.
		if( isShowEnhance_ == true )
		{
			return;
		}

		isShowEnhance_ = true;
		// Clears any close request left from earlier, so a new list is not closed at once.
		isCloseEnhance_ = false;

		//強化一覧表示コルーチン開始
		MenuCoroutineComponent comp = root_.gameObject.AddComponent<MenuCoroutineComponent>();
		// The coroutine runs on a new component added to root_.
		comp.SetCoroutine(new MenuCoroutineFunc(ShowEnhanceListCoroutine));
	}	// ShowEnhanceList()

	/// <summary>
	/// 強化一覧を表示するコルーチン
	/// </summary>
	/// <returns></returns>
	private System.Collections.IEnumerator ShowEnhanceListCoroutine()
	{
		isShowEnhance_ = true;
		if( showReadyAction_ != null )
		{
			if( showReadyAction_() == false )
			{
				// A cancelled open resets the flag here, since the code at the end that clears it
				// is skipped.
				isShowEnhance_ = false;
				yield break;
			}
		}

		enhanceList_.Create();
		enhanceList_.SetActive(true);

		// Later siblings draw on top in UGUI, so Back and Name stay visible and tappable over the
		// list.
		backRoot_.SetAsLastSibling();
		nameRoot_.SetAsLastSibling();

		//終了するまで待つ
		yield return new UnityEngine.WaitUntil
		(
			() =>
			{
				//強化一覧を閉じる
				return isCloseEnhance_;
			}
		);
		
		enhanceList_.SetActive(false);
		// Resets the request, so the next showing waits for a new close.
		isCloseEnhance_ = false;

		if( showFinishAction_ != null )
		{
			showFinishAction_();
		}

		// IsHide is passed as the wait condition, and destruction waits until it returns true.
		yield return new UnityEngine.WaitUntil(enhanceList_.IsHide);

		enhanceList_.Destroy();
		// The button text is refreshed after the list closes, from yaorozuData_.
		SetEnhanceButtonInfo();
		// Cleared last, so the button cannot reopen the list until destruction is done.
		isShowEnhance_ = false;
	}	// ShowEnhanceListCoroutine()

	// 強化一覧を閉じる
	public void CloseEnhanceList()
	{
		// A close request with nothing showing is dropped.
		if( isShowEnhance_ == false )
		{
			return;
		}

		isCloseEnhance_ = true;

	}	// CloseEnhanceList()
	
	/// <summary>
	/// 強化一覧の表示が完了した後に登録したアクションを実行する
	/// </summary>
	/// <param name="action"></param>
	public void RegisterShowFinishAction(System.Action action)
	{
		showFinishAction_ = action;
	}	// RegisterShowFinishAction()

	/// <summary>
	/// 強化一覧の表示が開始する前に登録したアクションを実行する
	/// </summary>
	/// <param name="action"></param>
	public void RegisterShowReadyAction(System.Func<bool> func)
	{
		showReadyAction_ = func;
	}	// RegisterShowReadyAction()

	//--------------------------------------------チュートリアル向け--------------------------------------------

	/// <summary>
	/// モードを設定する
	/// </summary>
	/// <param name="modeId"></param>
	public void SetMode(MenuYaorozuDetail.Mode modeId)
	{
		// Default and Tutorial both show the button, but only Default lets it be pressed. Any
		// other mode hides the whole root.
		modeId_ = modeId;
		switch (modeId_)
		{
		case MenuYaorozuDetail.Mode.Default:
			root_.gameObject.SetActive(true);
			enhanceBtn_.interactable = true;
			enhanceDisable_.SetActive(true);
			break;
		case MenuYaorozuDetail.Mode.Tutorial:
			root_.gameObject.SetActive(true);
			enhanceBtn_.interactable = false;
			enhanceDisable_.SetActive(false);
			break;
		default:
			root_.gameObject.SetActive(false);
			break;
		}
	}	// SetMode()
}	// MenuYaorozuDetailEnhanceControl
