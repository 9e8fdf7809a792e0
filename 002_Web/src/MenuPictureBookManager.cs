/// <summary>
/// Scene controller for a picture book with two modes: a likability list and a grace matching
/// table. Awake builds one shared data list and both books, attaches both dialogs, and takes the
/// starting mode from the MenuManager deliver object, using Likability by default. Setup closes
/// both dialogs, records the mode and starts ProcInitialize. ProcInitialize initializes the chosen
/// book once, wires its back button to Back2Home and its other button to switch modes, then shows
/// that book and hides the other. In Likability mode, Update opens the detail view or the hint
/// dialog for a selected entry, and closes the detail when it reports back.
/// </summary>
public class MenuPictureBookManager : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Deliver用パラメータ.
	/// </summary>
	public class DeliverParam
	{
		/// <summary>
		/// Delivered through MenuManager.DeliverObject to choose the mode the scene opens in.
		/// </summary>
		public DeliverParam(Mode modeId)
		{
			ModeId = modeId;
		}

		public Mode ModeId { get; private set; }
	}


	/// <summary>
	/// モード.
	/// </summary>
	public enum Mode
	{
		Likability,
		GraceMatching,
	}

	/// <summary>
	/// 表示データリスト.
	/// </summary>
	private MenuYaorozuPictureBookDataList dataList_;

	/// <summary>
	/// 表示.
	/// </summary>
	private MenuYaorozuLikabilityPictureBook likableBook_;

	/// <summary>
	/// フェアリーグレイス表示.
	/// </summary>
	private MenuGraceMatchingPictureBook matchingBook_;

	/// <summary>
	/// ヒントダイアログ.
	/// </summary>
	private MenuYaorozuLikabilityHintDialog hintDialog_;

	/// <summary>
	/// ユニット詳細ダイアログ.
	/// </summary>
	private MenuGraceMatchingUnitDialog matchingDialog_;

	/// <summary>
	/// モード.
	/// </summary>
	private Mode modeId_;

	/// <summary>
	/// Awake処理.
	/// </summary>
	private void Awake()
	{
		dataList_ = new MenuYaorozuPictureBookDataList();
		dataList_.Setup();

		likableBook_ = new MenuYaorozuLikabilityPictureBook(transform, dataList_);
		matchingBook_ = new MenuGraceMatchingPictureBook(transform, dataList_);

		Mode modeId = Mode.Likability;
		matchingDialog_ = gameObject.AddComponent<MenuGraceMatchingUnitDialog>();
		hintDialog_ = gameObject.AddComponent<MenuYaorozuLikabilityHintDialog>();

		// The as cast gives null for any other deliver object type, which keeps the Likability
		// default.
		DeliverParam param = SingletonBehaviour<MenuManager>.Instance.DeliverObject as DeliverParam;
		if (param != null) {
			modeId = param.ModeId;
		}
		Setup(modeId);
	}

	/// <summary>
	/// 開始処理.
	/// </summary>
	private void Start()
	{
		// Without a MenuManager the scene runs its own fade-in; with one, it hides the shared
		// header and footer.
		if (SingletonBehaviour<MenuManager>.Instance == null) {
			StartCoroutine(FadeIn());
		} else {
			SingletonBehaviour<MenuManager>.Instance.HeaderFooter.SetActive(false);
		}

		Telemetry.SceneRecord.Send(Telemetry.SceneRecord.Type.MenuPictureBook);
	}

	/// <summary>
	/// 更新処理.
	/// </summary>
	private void Update()
	{
		// Each frame runs only the update for the current mode.
		switch (modeId_) {
		case Mode.Likability:
			UpdateLikability();
			break;

		case Mode.GraceMatching:
			UpdateGraceMatching();
			break;
		}
	}

	/// <summary>
	/// 初期化処理.
	/// </summary>
	private System.Collections.IEnumerator ProcInitialize()
	{
		switch (modeId_) {
		case Mode.Likability:
			// IsSetup ensures listeners are added only on first setup; without it, switching modes
			// back and forth would stack duplicate handlers.
			if (likableBook_.IsSetup == false) {
				yield return likableBook_.ProcInitialize();
				likableBook_.BackButton.onClick.AddListener(Back2Home);
				likableBook_.GotoButton.onClick.AddListener(() => {
					Setup(Mode.GraceMatching);
				});
			}
			likableBook_.SetActive(true);
			matchingBook_.SetActive(false);
			break;

		case Mode.GraceMatching:
			if (matchingBook_.IsSetup == false) {
				yield return matchingBook_.ProcInitialize();
				matchingBook_.MatchingTable.BackButton.onClick.AddListener(Back2Home);
				matchingBook_.MatchingTable.GotoButton.onClick.AddListener(() => {
					Setup(Mode.Likability);
				});
			}
			likableBook_.SetActive(false);
			matchingBook_.SetActive(true);
			break;
		}
	}

	/// <summary>
	/// なつき度使用中の更新処理.
	/// </summary>
	private void UpdateLikability()
	{
		if (likableBook_.IsSetup == false) {
			return;
		}

		// A null detail means no detail view is open.
		MenuYaorozuDetail detail = SingletonBehaviour<MenuManager>.Instance.YaorozuDetail;
		MenuYaorozuInfo info = likableBook_.SelectInfo;
		if (info != null) {
			// Only characters whose grace has been obtained open the detail; the others show the
			// hint dialog.
			if (info.CharacterData.Data.IsGetGrace == true) {
				// 詳細表示
				if (detail == null) {
					detail = SingletonBehaviour<MenuManager>.Instance.CreateYaorozuDetail();
					detail.Initialize(MenuYaorozuDetail.Mode.PictureBook);
					MenuCharacterData characterData = info.CharacterData;

					YaorozuData yaorozuData = characterData.Data;
					// The level is set to the status limit level and Exp to the cumulative sum of
					// the last exp table entry, so the detail shows the character at its top
					// values.
					yaorozuData.SetLevel(yaorozuData.StatusExtend.YaorozuStatus.LimitLevel, true);
					ExpTableMasterDataBundle expTable = ExpTableMasterDataBundle.Load();
					characterData.Exp = expTable.values_[expTable.values_.Count - 1].sum_;

					detail.SetYaorozuData(characterData);
					detail.SetActive(true);
				}

				// 本棚を非表示
				likableBook_.SetActive(false);
			} else {
				// "?"クリック
				MenuYaorozuLikabilityHintDialog.Show(info.Data.Data);
			}
			// The selection is cleared once it has been handled, so one tap acts only once.
			likableBook_.ClearSelectInfo();
		} else if (detail != null && detail.IsBack == true) {
			// 詳細から帰還
			likableBook_.SetActive(true);
			// Back-button handling is registered to Back2Home again when the detail closes, before
			// the detail is destroyed.
			MenuManager.RegisterBackButtonAction(Back2Home);
			detail.SetActive(false);
			detail.ClearBackFlag();
			SingletonBehaviour<MenuManager>.Instance.DestroyYaorozuDetail();
		}
	}

	/// <summary>
	/// グレイスマッチング使用中の更新処理.
	/// </summary>
	private void UpdateGraceMatching()
	{
		if (matchingBook_.IsSetup == false) {
			return;
		}
	}

	/// <summary>
	/// FadeIn.
	/// </summary>
	public System.Collections.IEnumerator FadeIn()
	{
		// Delegates to the book of the current mode; FadeOut follows the same pattern.
		switch (modeId_) {
		case Mode.Likability:
			yield return likableBook_.FadeIn();
			break;

		case Mode.GraceMatching:
			yield return matchingBook_.FadeIn();
			break;
		}
	}

	/// <summary>
	/// FadeOut.
	/// </summary>
	public System.Collections.IEnumerator FadeOut()
	{
		switch (modeId_) {
		case Mode.Likability:
			yield return likableBook_.FadeOut();
			break;

		case Mode.GraceMatching:
			yield return matchingBook_.FadeOut();
			break;
		}
	}

	/// <summary>
	/// ホーム画面に戻る.
	/// </summary>
	private void Back2Home()
	{
		SingletonBehaviour<MenuManager>.Instance.HeaderFooter.SetActive(true);
		MenuManager.LoadStart(MenuManager.Scene.Home);
		Singleton<MenuLocalDataUtility>.Instance.Save();
	}

	/// <summary>
	/// セットアップ.
	/// </summary>
	/// <param name="modeId">モードID.</param>
	private void Setup(Mode modeId)
	{
		// Closing both dialogs clears their showing flags, so their waiting coroutines finish
		// instead of staying over the next book.
		MenuGraceMatchingUnitDialog.Close();
		MenuYaorozuLikabilityHintDialog.Close();
		modeId_ = modeId;
		// Each mode switch starts a new ProcInitialize coroutine.
		StartCoroutine(ProcInitialize());
	}
}
