/*
 * Singleton dialog that lists the entries collected for one event, each with its likability, and
 * lets the player open a detail view or a hint for an entry. SetMasterData must be called first,
 * because Show returns early without it. Start builds the dialog from a cached prefab under the
 * header/footer root and wires its buttons. ShowCoroutine waits for the collect manager, fills the
 * grid over several frames and sizes the list. It then stays open until the close button clears
 * isShowing_, and afterwards empties the grid and removes its backdrop. A click on an entry goes
 * through RegisterClickEvent to ShowYaorozuDetailCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// イベント用の恩寵
/// </summary>
public class MenuEventGraceDialog : SingletonBehaviour<MenuEventGraceDialog>
{
	/// <summary>ダイアログ起動用Cached</summary>
	private starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/Event/EventGraceDialog");

	/// <summary>UI最上位オブジェクト</summary>
	private MenuAnimatorObject animObj_;

	/// <summary>イベントマスターデータ</summary>
	private EventMasterData masterData_;

	/// <summary>Gridレイアウトグループ</summary>
	private GridLayoutGroup layoutGrp_;

	/// <summary>集めた数のテキスト</summary>
	private TextMeshProUGUI numText_;

	/// <summary>イベント仕様の総数テキスト</summary>
	private TextMeshProUGUI sumText_;

	/// <summary>選択された妖を管理するデータ</summary>
	private YaorozuData selectData_;

	/// <summary>ヒントダイアログ</summary>
	private MenuYaorozuLikabilityHintDialog hintDialog_;

	/// <summary>
	/// isShowing_ is the open/close handshake: Show sets it, the close button listener clears it,
	/// and ShowCoroutine waits for that change before hiding.
	/// </summary>
	private bool isShowing_;
	/// <summary>ダイアログ表示中フラグ</summary>
	public bool IsShowing { get { return isShowing_; } }

	public void SetMasterData(EventMasterData masterData) 
	{
		masterData_ = masterData;
	}

	private void Start()
	{
		// The dialog root is created under MenuRoot.HeaderFooter rather than under this object,
		// and it is registered with a MenuDestroyBeholder placed as a child of this object.
		var seBeholderObj = new GameObject("DialogDestroyBeholder");
		seBeholderObj.transform.SetParent(transform);
		var seBeholder = seBeholderObj.AddComponent<MenuDestroyBeholder>();

		animObj_ = new MenuAnimatorObject(MenuRoot.HeaderFooter.transform, cacheObj_.I, "EventGraceDialog");
		isShowing_ = false;
		seBeholder.RegisterObject(animObj_.RootObject);

		var root = animObj_.RootObject.transform;
		// Scale starts at zero, so nothing of the dialog is visible before its animator brings it
		// in.
		root.localScale = Vector3.zero;

		// 数値テキスト系取得
		numText_ = root.Find("GraceVal").GetComponent<TextMeshProUGUI>();
		sumText_ = root.Find("GraceVal/GraceValMax").GetComponent<TextMeshProUGUI>();

		var gracePictureBook = root.Find("BtnSpace/LayoutItem/BtnGrace");
		ExButton graceBtn = gracePictureBook.GetComponent<ExButton>();
		graceBtn.onClick.AddListener(GotoLikabilityPictureBook);

		var closeBtn = root.Find("BtnSpace/LayoutItem/BtnClose");
		ExButton closeBut = closeBtn.GetComponent<ExButton>();
		// Closing only clears the flag; ShowCoroutine sees the change, plays Out and clears the
		// grid.
		closeBut.onClick.AddListener(() => { isShowing_ = false; });
		closeBut.SetButtonSE(ExButton.SEType.Cancel);

		layoutGrp_ = root.Find("ContentsSpace/scroll/Viewport/List").GetComponent<GridLayoutGroup>();

		// 初期設定
		selectData_ = null;

		//ヒントダイアログ設定
		GameObject hintDialogArea = new GameObject("HintDialogObject");
		hintDialogArea.transform.SetParent(root);
		hintDialogArea.transform.localPosition = Vector3.zero;
		hintDialogArea.transform.localScale = Vector3.one;
		hintDialog_ = hintDialogArea.AddComponent<MenuYaorozuLikabilityHintDialog>();
	}

	/// <summary>
	/// ダイアログ用の情報を取り出す
	/// </summary>
	public void Show() {
		// Show does nothing until SetMasterData has supplied event data, and also while a previous
		// show is still open, so repeated calls cannot start a second ShowCoroutine.
		if (null == masterData_) 
		{
			return;
		}

		if (isShowing_) {
			return;
		}

		isShowing_ = true;
		numText_.text = string.Empty;
		sumText_.text = string.Empty;

		// Moving the root to the last sibling draws it above the other children of its parent.
		animObj_.RootObject.transform.SetAsLastSibling();
		StartCoroutine(ShowCoroutine());
	}

	/// <summary>
	/// 表示コルーチン
	/// </summary>
	/// <returns>イテレータ</returns>
	public IEnumerator ShowCoroutine()
	{
		isShowing_ = true;

		// 背景オブジェクト生成
		var panel = new MenuPanelObject(
				animObj_.RootObject.transform,
				"PanelObject",
				Vector3.zero,
				new Vector2(Screen.width, Screen.height),
				MenuPanelObject.BlackTranslucent());
		// The translucent panel is made the first child of the dialog root, so it is drawn behind
		// the dialog's own content.
		panel.Object.transform.SetAsFirstSibling();


		// Detachしたけど生き残ってるかもなので親を全削除
		layoutGrp_.transform.DestroyChildren();

		// 集めたデータがまだということは、フィールド入ってなかったりするので待つ必要がある
		if (!MenuResidentData.CollectManager.IsSetup)
		{
			yield return new WaitUntil(() => MenuResidentData.CollectManager.IsSetup);
		}

		var collectInfo = MenuResidentData.CollectManager.GetInfo(masterData_.id_);
		numText_.text = collectInfo.NowCount.ToString();
		sumText_.text = collectInfo.MaxCount.ToString();

		var timeWatch = new MenuTimeWatcher(200);

		foreach(var collectParam in collectInfo.ParamList)
		{
			var masterData = collectParam.yaorozuMasterData_;

			// A new YaorozuData is built from the master data and the collected likability value,
			// and the click closure registered below captures this object.
			var yaorozuData = new YaorozuData(masterData, null);
			yaorozuData.SetLikability(collectParam.likabilityVal_);

			var yaorozuCharacter = new MenuYaorozuLikabilityChara(layoutGrp_.transform);

			// 画像設定
			yaorozuCharacter.Setup(yaorozuData);

			RegisterClickEvent(yaorozuCharacter.RootObject, yaorozuData);

			// When the watcher reports IsOver, building pauses for one frame and the watcher is
			// reset, which spreads a long list over several frames.
			if (timeWatch.IsOver())
			{
				timeWatch.Set();
				yield return null;
			}
		}

		// スクロー表示項目設定
		float height = 0;
		if(collectInfo.MaxCount > 0)
		{
			// The row count is the integer ceiling of MaxCount / constraintCount. For example,
			// with MaxCount 7 and constraintCount 3, (7-1)/3+1 gives 3 rows, so the height is 3 ×
			// (cellSize.y + spacing.y) plus padding.top. The guard matters because C# integer
			// division gives (0-1)/3 = 0, so a count of 0 would otherwise produce one row.
			height += (layoutGrp_.cellSize.y + layoutGrp_.spacing.y) * ((collectInfo.MaxCount - 1) / layoutGrp_.constraintCount + 1);
		}
		height += layoutGrp_.padding.top;		
		RectTransform rt = layoutGrp_.transform as RectTransform;
		rt.sizeDelta = new Vector2(rt.sizeDelta.x, height);

		// 表示を開始する
		animObj_.Animator.In();
		// The coroutine stays here for as long as the dialog is open.
		yield return new WaitWhile(() => isShowing_);
		animObj_.Animator.Out();
		isShowing_ = false;

		// Detachしたけど生き残ってるかもなので親を全削除
		layoutGrp_.transform.DestroyChildren();

		Destroy(panel.Object);
	}

	/// <summary>妖怪図鑑への遷移</summary>
	private void GotoLikabilityPictureBook()
	{
		//// 遷移先の管理側で初期設定を変更できるようデータを投げる	
		SingletonBehaviour<MenuManager>.Instance.DeliverObject = new MenuPictureBookManager.DeliverParam(MenuPictureBookManager.Mode.Likability);
		// The DeliverObject set on the line before is how the picture book scene learns to open in
		// Likability mode.
		MenuManager.LoadStart(MenuManager.Scene.PictureBook);
	}

	/// <summary>表示のクリックイベント処理を生成</summary>
	/// <param name="obj">イベントを適応するゲームオブジェクト</param>
	/// <param name="yaorozuData">情報</param>
	private void RegisterClickEvent(GameObject obj, YaorozuData yaorozuData)
	{
		// Each entry root gets its own click component, and its closure captures that entry's own
		// YaorozuData.
		MenuClickComponent component = obj.AddComponent<MenuClickComponent>();
		component.ClickEvent = () =>
		{
			ShowYaorozuDetail(yaorozuData);

		};
	}

	/// <summary>妖怪の詳細表示</summary>
	private void ShowYaorozuDetail(YaorozuData yaorozuData)
	{
		selectData_ = yaorozuData;
		StartCoroutine(ShowYaorozuDetailCoroutine());
	}

	/// <summary>妖怪の詳細表示コルーチン</summary>
	/// <returns>IEnumerator</returns>
	private IEnumerator ShowYaorozuDetailCoroutine()
	{
		MenuYaorozuDetail detail = SingletonBehaviour<MenuManager>.Instance.YaorozuDetail;

		// Entries with IsGetGrace open the detail view; all other entries open the hint dialog.
		if(selectData_.IsGetGrace)
		{
			// If MenuManager already holds a detail, nothing is shown here and selectData_ is
			// simply cleared.
			if (detail == null)
			{
				detail = SingletonBehaviour<MenuManager>.Instance.CreateYaorozuDetail();
				detail.Initialize(MenuYaorozuDetail.Mode.PictureBook);

				// 詳細画面に渡すデータの設定
				YaorozuData data = selectData_;
				MenuCharacterData character = new MenuCharacterData(data, -1);
				// This changes the same YaorozuData that the click closure holds: it is raised to
				// its limit level, and the character's Exp is set to the sum_ of the last exp
				// table row.
				data.SetLevel(data.StatusExtend.YaorozuStatus.LimitLevel, true);
				ExpTableMasterDataBundle expTable = ExpTableMasterDataBundle.Load();
				character.Exp = expTable.values_[expTable.values_.Count - 1].sum_;

				detail.SetYaorozuData(character);
				detail.SetActive(true);
				// The grace dialog animates out while the detail is up. Once the detail's back
				// flag is set, the dialog comes back in, and the detail is hidden, its flag is
				// cleared and it is destroyed.
				animObj_.Animator.Out();

				// 戻るを押したら消す
				yield return new WaitUntil(() => detail.IsBack);

				animObj_.Animator.In();
				detail.SetActive(false);
				detail.ClearBackFlag();
				SingletonBehaviour<MenuManager>.Instance.DestroyYaorozuDetail();
			}
		}
		else
		{
			MenuYaorozuLikabilityHintDialog.Show(selectData_);
		}

		selectData_ = null;
	}
}
