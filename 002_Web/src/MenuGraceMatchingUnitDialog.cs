/// <summary>
/// Singleton modal dialog that shows a copy of a unit object together with its master description.
/// Start builds the dialog hidden, caches the unit slot and the text, and makes the apply button
/// clear isShowing_. Show ignores calls while the dialog is open, clones the given object into the
/// slot, sets the text and starts ShowCoroutine. ShowCoroutine adds a backing panel, plays In,
/// waits until isShowing_ is cleared by the button or by Close, then plays Out and destroys the
/// clone and the panel.
/// </summary>
public class MenuGraceMatchingUnitDialog : SingletonBehaviour<MenuGraceMatchingUnitDialog>
{
	/// <summary>
	/// キャッシュ.
	/// </summary>
	private starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/Yaorozu/GraceUnit/GraceUnitDialog");

	/// <summary>
	/// アニメーションオブジェクト.
	/// </summary>
	private MenuAnimatorObject animObject_;

	/// <summary>
	/// ユニット配置位置.
	/// </summary>
	private UnityEngine.Transform posUnit_;

	/// <summary>
	/// 説明文.
	/// </summary>
	private TMPro.TextMeshProUGUI descText_;

	/// <summary>
	/// 表示中.
	/// </summary>
	private bool isShowing_;

	/// <summary>
	/// 開始.
	/// </summary>
	private void Start()
	{
		animObject_ = new MenuAnimatorObject(transform, cacheObj_.I, "GraceUnitDialog");

		// コントロール
		UnityEngine.Transform rootTr = animObject_.RootObject.transform;
		// Zero scale keeps the dialog invisible until the animator plays In.
		rootTr.localScale = UnityEngine.Vector3.zero;
		posUnit_ = rootTr.Find("Dialog/PosGraceUnit");
		descText_ = rootTr.Find("Dialog/Text").GetComponent<TMPro.TextMeshProUGUI>();

		isShowing_ = false;
		ExButton applyBtn = animObject_.RootObject.transform.Find("Dialog/DialogFooter/LayoutItem/BtnApply").GetComponent<ExButton>();
		applyBtn.onClick.AddListener(() => {
			isShowing_ = false;
		});
	}

	/// <summary>
	/// ダイアログ表示.
	/// </summary>
	/// <param name="unitObject">Unit object.</param>
	/// <param name="matchingData">Matching data.</param>
	public static void Show(UnityEngine.GameObject unitObject, GraceMatchingData matchingData)
	{
		MenuGraceMatchingUnitDialog instance = MenuGraceMatchingUnitDialog.Instance;
		// Only one unit is shown at a time; a call made while the dialog is open is dropped and
		// nothing is cloned.
		if (instance.isShowing_ == true) {
			return;
		}

		instance.isShowing_ = true;

		// A clone is reparented instead of the caller's object, so the source stays where it is.
		UnityEngine.GameObject cloneObject = UnityEngine.Object.Instantiate(unitObject) as UnityEngine.GameObject;
		cloneObject.name = "CloneObject";
		UnityEngine.RectTransform cloneTr = cloneObject.transform as UnityEngine.RectTransform;
		UnityEngine.RectTransform parentTr = unitObject.transform as UnityEngine.RectTransform;

		cloneTr.SetParent(instance.posUnit_);
		// Center anchors and a zero local position put the clone in the middle of the slot, and
		// sizeDelta is copied, so a 200x240 source stays 200x240.
		cloneTr.anchorMin = new UnityEngine.Vector2(0.5f, 0.5f);
		cloneTr.anchorMax = new UnityEngine.Vector2(0.5f, 0.5f);
		cloneTr.localPosition = UnityEngine.Vector3.zero;
		cloneTr.sizeDelta = new UnityEngine.Vector2(parentTr.sizeDelta.x, parentTr.sizeDelta.y);
		cloneTr.localScale = UnityEngine.Vector3.one;

		instance.descText_.text = matchingData.MasterData.description_;

		instance.StartCoroutine(instance.ShowCoroutine());
	}

	/// <summary>
	/// 表示コルーチン.
	/// </summary>
	/// <returns>The coroutine.</returns>
	private System.Collections.IEnumerator ShowCoroutine()
	{
		UnityEngine.Transform rootTr = animObject_.RootObject.transform;
		UnityEngine.UI.Image tapguardImage = rootTr.Find("Tapguard").GetComponent<UnityEngine.UI.Image>();
		// The panel covers the screen in pixels using the Tapguard color; as first sibling it lies
		// behind the content, and the root is moved last so it draws on top.
		MenuPanelObject panel = new MenuPanelObject(rootTr, "PanelObject", UnityEngine.Vector3.zero,
													new UnityEngine.Vector2((float)UnityEngine.Screen.width, (float)UnityEngine.Screen.height), tapguardImage.color);
		panel.Object.transform.SetAsFirstSibling();
		rootTr.SetAsLastSibling();

		animObject_.Animator.In();
		yield return null;

		yield return new UnityEngine.WaitWhile(() => isShowing_);

		animObject_.Animator.Out();

		// The slot's first child is taken as the clone that Show placed there.
		UnityEngine.GameObject cloneObject = posUnit_.GetChild(0).gameObject;
		UnityEngine.Object.Destroy(cloneObject);
		UnityEngine.Object.Destroy(panel.Object);
		yield break;
	}

	/// <summary>
	/// 表示を閉じる.
	/// </summary>
	public static void Close()
	{
		// Returns without effect when no valid instance exists, so callers can close the dialog
		// without checking.
		if (MenuGraceMatchingUnitDialog.IsValid == false) {
			return;
		}

		MenuGraceMatchingUnitDialog instance = MenuGraceMatchingUnitDialog.Instance;
		instance.isShowing_ = false;
	}
}
