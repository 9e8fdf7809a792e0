/// <summary>
/// Singleton hint dialog for characters without grace, built from a common dialog prefab with a
/// hint plate inside. Start creates the dialog hidden, caches the banner and the description, sets
/// the title and makes the apply button clear isShowing_. Show does nothing without an instance or
/// while the dialog is open. Otherwise it copies the event id and description from master data and
/// starts ShowCoroutine. ShowCoroutine loads the event banner when there is one, adds a translucent
/// panel, plays In, waits until isShowing_ is cleared, then plays Out and destroys the panel.
/// </summary>
public class MenuYaorozuLikabilityHintDialog : SingletonBehaviour<MenuYaorozuLikabilityHintDialog>
{
	/// <summary>
	/// キャッシュ: ダイアログ.
	/// </summary>
	private starling.CachedGameObject cacheDialog_ = new starling.CachedGameObject("UI/Dialog/DialogCommon");

	/// <summary>
	/// キャッシュ: プレート.
	/// </summary>
	private starling.CachedGameObject cachePlate_ = new starling.CachedGameObject("UI/Dialog/Parts/DialogImageHintPlate");

	/// <summary>
	/// アニメーションオブジェクト.
	/// </summary>
	private MenuAnimatorObject animObj_;

	/// <summary>
	/// 説明.
	/// </summary>
	private TMPro.TextMeshProUGUI descText_;

	/// <summary>
	/// BANNER画像.
	/// </summary>
	private UnityEngine.UI.Image bannerImage_;

	/// <summary>
	/// イベントID.
	/// </summary>
	private int eventId_;

	/// <summary>
	/// 表示中フラグ.
	/// </summary>
	private bool isShowing_;

	/// <summary>
	/// 開始.
	/// </summary>
	private void Start()
	{
		animObj_ = new MenuAnimatorObject(transform, cacheDialog_.I, "HintDialog");
		isShowing_ = false;

		UnityEngine.Transform rootTr = animObj_.RootObject.transform;
		// Zero scale keeps the dialog invisible until the animator plays In.
		rootTr.localScale = UnityEngine.Vector3.zero;

		UnityEngine.Transform contentTr = rootTr.Find("ContentSpace/Margin/PosDialogCommonPlate");
		UnityEngine.GameObject plateObj = MenuInstantiateObject.Instantiate(contentTr, cachePlate_.I, "DialogImageHintPlate");

		bannerImage_ = plateObj.transform.Find("Img").GetComponent<UnityEngine.UI.Image>();
		descText_ = plateObj.transform.Find("TextDescription").GetComponent<TMPro.TextMeshProUGUI>();
		eventId_ = 0;

		UnityEngine.Transform backBtnTr = rootTr.Find("FooterSpace/BtnSpace/LayoutItem/BtnCancel");
		backBtnTr.parent.gameObject.SetActive(false);

		TMPro.TextMeshProUGUI title = rootTr.Find("HeaderSpace/TitleName/TextTitle").GetComponent<TMPro.TextMeshProUGUI>();
		// The title text comes from mixed text master data by key.
		title.text = MixedTextMasterData.GetValue("MenuGraceHintDialog");

		ExButton applyBtn = rootTr.Find("FooterSpace/BtnSpace/LayoutItem/BtnApply").GetComponent<ExButton>();
		applyBtn.onClick.AddListener(() => {
			isShowing_ = false;
		});
	}

	/// <summary>
	/// ダイアログ表示.
	/// </summary>
	/// <param name="yaorozuData">表示やおろずデータ.</param>
	public static void Show(YaorozuData yaorozuData)
	{
		// Returns when no valid instance exists, so callers need not check.
		if (MenuYaorozuLikabilityHintDialog.IsValid == false) {
			return;
		}

		MenuYaorozuLikabilityHintDialog instance = MenuYaorozuLikabilityHintDialog.Instance;
		// Only one hint is shown at a time; a call made while the dialog is open is dropped.
		if (instance.isShowing_ == true) {
			return;
		}
		instance.isShowing_ = true;
		// Moving the dialog to the last sibling makes it draw above its siblings.
		instance.transform.SetAsLastSibling();

		instance.eventId_ = yaorozuData.masterData_.eventId_;
		// An event id of 0 means no banner: the image is hidden and ShowCoroutine skips loading
		// it.
		instance.bannerImage_.gameObject.SetActive(instance.eventId_ != 0);
		instance.descText_.text = yaorozuData.masterData_.eventDescription_;
		instance.StartCoroutine(instance.ShowCoroutine());
	}

	/// <summary>
	/// 表示コルーチン.
	/// </summary>
	/// <returns>The coroutine.</returns>
	private System.Collections.IEnumerator ShowCoroutine()
	{
		if (eventId_ != 0) {
			// Event master data may still be loading, so the coroutine waits before calling Get.
			if (MenuResidentData.EventMaster.IsLoad == false) {
				yield return new UnityEngine.WaitUntil(delegate() { return MenuResidentData.EventMaster.IsLoad; });
			}

			EventMasterData masterData = MenuResidentData.EventMaster.Get(eventId_);
			// The banner sprite is loaded by the name stored in the event master, from the banner
			// image folder.
			bannerImage_.sprite = ResourceLoader.Load<UnityEngine.Sprite>(masterData.bannerImageName_, ResourceLoader.DataFolder.BannerImage);
		}

		MenuPanelObject panel = new MenuPanelObject(transform, "PanelObject", UnityEngine.Vector3.zero,
													new UnityEngine.Vector2((float)UnityEngine.Screen.width, (float)UnityEngine.Screen.height), MenuPanelObject.BlackTranslucent());
		// As first sibling, the panel lies behind the dialog content.
		panel.Object.transform.SetAsFirstSibling();

		animObj_.Animator.In();
		yield return null;
		yield return new UnityEngine.WaitWhile(() => { return isShowing_ == true; });

		animObj_.Animator.Out();
		UnityEngine.Object.Destroy(panel.Object);

		isShowing_ = false;
	}

	/// <summary>
	/// 表示を閉じる.
	/// </summary>
	public static void Close()
	{
		if (MenuYaorozuLikabilityHintDialog.IsValid == false) {
			return;
		}

		MenuYaorozuLikabilityHintDialog instance = MenuYaorozuLikabilityHintDialog.Instance;
		// Close only clears the flag; the running coroutine sees it on its next poll, then plays
		// Out and removes the panel.
		instance.isShowing_ = false;
	}
}
