/*
 * Builds and fills the scrollable grid of assist characters. The constructor clones the layout
 * template under root and looks up the scroll bar, scroll rect, counter texts and grid by fixed
 * child paths. It hides the Counter and Info objects and sizes the grid for zero items. StartSetup
 * attaches a coroutine component to the parent and runs ProcSetup. ProcSetup makes one empty UI
 * object per assist character in the user data and sizes the grid to match. It then hands the
 * items to a batch runner that calls SetupIconInfo on each one, which adds the icon and binds taps
 * to the click and long-press callbacks. IsSetup stays false until that batch reports finished.
 */
using System.Linq;

public class MenuAssistCharacterTableControl
{
	private UnityEngine.Transform	parent_			= null;
	private UnityEngine.Transform	rootLayout_		= null;	// ListBoxLayout　(Pivot:0,0)
	private UnityEngine.Transform	gridLayout_		= null;
	private UnityEngine.UI.Scrollbar scrollBar_		= null;
	private UnityEngine.UI.ScrollRect scrollRect_ = null;
	private UnityEngine.UI.GridLayoutGroup layoutGrp_ = null;

	private TMPro.TextMeshProUGUI	numerator_		= null;
	private TMPro.TextMeshProUGUI	denominator_	= null;

	private MenuMilestone			milestone_		= null;
	private readonly System.Collections.Generic.List<MenuDataAttachObject<MenuAssistCharacterData>> infoList_ = null;
	private UnityEngine.Events.UnityAction<MenuDataAttachObject<MenuAssistCharacterData>> clickAction_		= null;
	private UnityEngine.Events.UnityAction<MenuDataAttachObject<MenuAssistCharacterData>> pressAction_		= null;

	
	public MenuAssistCharacterTableControl(UnityEngine.Transform root, UnityEngine.GameObject layoutOrg, UnityEngine.Events.UnityAction<MenuDataAttachObject<MenuAssistCharacterData>> clickAction, UnityEngine.Events.UnityAction<MenuDataAttachObject<MenuAssistCharacterData>> pressAction)
	{
		parent_ = root;	// Pivot:0,0
		MenuAnimatorObject animator = new MenuAnimatorObject(root, layoutOrg, "ListBoxLayout");
		// The cloned layout starts at zero scale, so it is not visible until something rescales
		// it. The in/out animator is taken from this same object.
		animator.RootObject.transform.localScale = UnityEngine.Vector3.zero;
		rootLayout_		= animator.RootObject.transform;
		// Find returns null for a missing path, so a renamed child makes GetComponent throw here
		// in the constructor.
		scrollBar_		= rootLayout_.Find("List/Scroll View/Scrollbar").GetComponent<UnityEngine.UI.Scrollbar>();
		scrollRect_ = rootLayout_.Find("List/Scroll View").GetComponent<UnityEngine.UI.ScrollRect>();

		UnityEngine.Transform viewPort = rootLayout_.Find("List/Scroll View/Viewport");
		numerator_		= viewPort.Find("Counter/YaorozuPossession").GetComponent<TMPro.TextMeshProUGUI>();
		denominator_	= viewPort.Find("Counter/YaorozuMax").GetComponent<TMPro.TextMeshProUGUI>();
		UnityEngine.GameObject counterObj = viewPort.Find("Counter").gameObject;
		// The counter stays hidden, although SetCount still writes its texts.
		counterObj.SetActive(false);
		UnityEngine.GameObject infoObj = viewPort.Find("Info").gameObject;
		infoObj.SetActive(false);

		milestone_		= new MenuMilestone(root, "AssistCharacterMilestone");
		this.Animator = animator.Animator;
		gridLayout_		= viewPort.Find("ListLayout");
        // The grid gets its own Canvas, and a nested Canvas only receives pointer events with its
        // own GraphicRaycaster. Without the raycaster the icons would not get taps.
        gridLayout_.gameObject.AddComponent<UnityEngine.Canvas>();
		gridLayout_.gameObject.AddComponent<UnityEngine.UI.GraphicRaycaster>();
		layoutGrp_ = gridLayout_.GetComponent<UnityEngine.UI.GridLayoutGroup>();
		viewPort.parent.gameObject.AddComponent<UnityEngine.UI.RectMask2D>();	// スクロール部分が親子関係の問題でシームレスクリアにかぶってしまっているのでここで強制マスキングする
		// With zero items the content height is only spacing.y plus padding.top, and the scrollbar
		// is reset.
		SetScrollHeight(0);
		SetCount(0, 0);

		clickAction_	= clickAction;
		pressAction_	= pressAction;
		// The list is created once and reused: ProcSetup clears it instead of replacing it, so
		// references taken from InfoList stay valid.
		infoList_		= new System.Collections.Generic.List<MenuDataAttachObject<MenuAssistCharacterData>>();
	}	// MenuAssistCharacterTableControl()

	// プロパティ
	public MenuInOutAnimator Animator
	{
		get;
		private set;
	}

	public UnityEngine.Transform Root
	{
		get
		{
			return rootLayout_;
		}
	}	// Root

	public MenuMilestone Milestone
	{
		get
		{
			return milestone_;
		}
	}	// Milestone

	public TMPro.TextMeshProUGUI MilestoneTitle
	{
		get
		{
			return milestone_.Title;
		}
	}	// MilestoneTitle

	/// <summary>
	/// False from StartSetup until ProcSetup's batch has finished; true only after that.
	/// </summary>
	public bool IsSetup
	{
		get;
		protected set;
	}

	public System.Collections.Generic.List<MenuDataAttachObject<MenuAssistCharacterData>> InfoList
	{
		get
		{
			return infoList_;
		}
	}	// InfoList

	/// <summary>
	/// テーブルの高さを調整する
	/// </summary>
	/// <param name="count"></param>
	private void SetScrollHeight(int count)
	{
		UnityEngine.UI.GridLayoutGroup grid = gridLayout_.GetComponent<UnityEngine.UI.GridLayoutGroup>();
		// The row count is rounded up. For example, count 7 with constraintCount 3 gives 7 % 3 =
		// 1, so plus = 1 and col = 2 + 1 = 3. A constraintCount of 0 would divide by zero.
		int plus = (count % grid.constraintCount != 0) ? 1 : 0;
		int col = (count / grid.constraintCount) + plus;

		// For example, cellSize.y 100, spacing.y 10 and 3 rows give 330; adding spacing.y 10 and
		// padding.top 20 makes the height 360.
		float height = (grid.cellSize.y + grid.spacing.y) * col;
		UnityEngine.RectTransform layout = gridLayout_.transform as UnityEngine.RectTransform;
		layout.sizeDelta = new UnityEngine.Vector2(layout.sizeDelta.x, height + grid.spacing.y + grid.padding.top);

		// Each resize puts the scrollbar back at value 1, so a refilled list starts at that end.
		scrollBar_.value = 1f;
	}	// SetScrollHeight()

	/// <summary>
	/// 引数を分子、所持上限を分母に設定する
	/// </summary>
	/// <param name="num"></param>
	/// <param name="den"></param>
	private void SetCount(int num, int den)
	{
		numerator_.text = num.ToString();
		denominator_.text = den.ToString();
	}	// SetCount()

	// Setupコルーチンを開始する
	public void StartSetup()
	{
		IsSetup = false;
		// Every call adds a new coroutine component to parent_, rather than reusing an earlier
		// one.
		MenuCoroutineComponent compo = parent_.gameObject.AddComponent<MenuCoroutineComponent>();
		compo.SetCoroutine(new MenuCoroutineFunc(ProcSetup));
	}	// StartSetup()

	// Setup処理
	private System.Collections.IEnumerator ProcSetup()
	{
		// SetupIconInfo is the per-item action. Nothing runs until Proc is called after all items
		// have been added.
		MenuListCoroutineActionArray<MenuDataAttachObject<MenuAssistCharacterData>> actionArray = new MenuListCoroutineActionArray<MenuDataAttachObject<MenuAssistCharacterData>>(parent_, SetupIconInfo, layoutGrp_.constraintCount);

		infoList_.Clear();
		// Select pairs each character with its position, and the index only makes the object names
		// unique.
		foreach (var value in LoadUserData.User.AssistCharacterList.Values.Select((value, index) => new { value, index }))
		{
			MenuDataAttachObject<MenuAssistCharacterData> attachObj = new MenuDataAttachObject<MenuAssistCharacterData>();
			
			UnityEngine.GameObject iconObj = new UnityEngine.GameObject("AssistCharaIcon"+value.index.ToString());
			UnityEngine.RectTransform iconRect = iconObj.AddComponent<UnityEngine.RectTransform>();
			// The local position and scale are reset after parenting, so the grid layout alone
			// decides where each icon sits.
			iconRect.SetParent(gridLayout_);
			iconRect.localPosition = new UnityEngine.Vector3(0.0f, 0.0f, 0.0f);
			iconRect.localScale = new UnityEngine.Vector3(1.0f, 1.0f, 1.0f);

			attachObj.SetData(value.value);
			attachObj.SetAttachObject(iconObj);
			attachObj.SetActive(attachObj.IsActive);
			// Each item goes both to the batch runner and to infoList_, in the order the user's
			// AssistCharacterList yields its values.
			actionArray.AddData(attachObj);
			infoList_.Add(attachObj);	// InfoListへ格納
		}
		// The grid is sized once for the final count rather than per item.
		SetScrollHeight(infoList_.Count);
		actionArray.Proc();

		// Waits one frame, then waits until the batch finishes; only after that does IsSetup
		// become true.
		yield return null;
		yield return actionArray.WaitUntilFinish();
		IsSetup = true;
	}	// ProcSetup()
	
	// データとボタンアクションをくっつける
	private void SetupIconInfo(MenuDataAttachObject<MenuAssistCharacterData> info)
	{
		UnityEngine.GameObject attachObj = info.AttachObject;

		MenuAssistCharacterIcon icon = attachObj.AddComponent<MenuAssistCharacterIcon>();
		icon.Initialize();
		// The icon is chosen by the master-data Id of the item's character.
		icon.SetCharaIcon(info.Data.Data.MasterData.Id);

		ExButton button = icon.GetButton();
		button.onClick.AddListener
		(
			() => {
				// The lambda captures this item's info, so each button reports its own entry. A
				// null clickAction_ makes Invoke throw when the button is tapped.
				clickAction_.Invoke(info);
			}
		);
		button.OnLongPress.AddListener
		(
			() => {
				// Long press passes the same captured item to pressAction_, which must also be
				// non-null.
				pressAction_.Invoke(info);
			}
		);
		button.gameObject.AddComponent<MenuDisableLongTap>();
	}	// SetupIconInfo()

	private void ClickCallback(MenuDataAttachObject<MenuAssistCharacterData> info, bool isLongTap)
	{
		MenuAssistCharacterDetail detail = parent_.GetComponent<MenuAssistCharacterDetail>();
		detail.SetAssistCharacterData(info.Data);
		detail.SetActive(true);
	}   // ClickCallback()


	/// <summary>
	/// Returns the ScrollRect found in the constructor; the table uses it to switch scrolling on
	/// and off.
	/// </summary>
	public UnityEngine.UI.ScrollRect GetScrollRect()
	{
		return scrollRect_;
	}
}	// MenuAssisCharacterTableControl
