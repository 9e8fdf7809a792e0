/// <summary>
/// Frame of the grouped character-set screen: collection-rate numbers, the scrolling layout of
/// sets, and the back, switch-screen and achievement buttons.
/// </summary>
public class MenuGraceMatchingTable
{
	/// <summary>
	/// キャッシュ.
	/// </summary>
	private starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/Yaorozu/GraceUnit/GraceUnit");

	/// <summary>
	/// アニメーションオブジェクト.
	/// </summary>
	private MenuAnimatorObject animObject_;

	/// <summary>
	/// レイアウト.
	/// </summary>
	private MenuGraceMatchingLayout layout_;

	/// <summary>
	/// 達成数ダイアログ.
	/// </summary>
	private MenuGraceMatchingEffectiveDialog effective_;

	/// <summary>
	/// グレイスボタン.
	/// </summary>
	private ExButton gotoBtn_;

	/// <summary>
	/// 戻るボタン.
	/// </summary>
	private ExButton backBtn_;

	/// <summary>
	/// 達成数ボタン.
	/// </summary>
	private ExButton packBtn_;

	/// <summary>
	/// Initializes a new instance of the <see cref="MenuGraceMatchingTable"/> class.
	/// </summary>
	public MenuGraceMatchingTable() {}

	/// <summary>
	/// グレイスボタン参照.
	/// </summary>
	public ExButton GotoButton
	{
		get { return gotoBtn_; }
	}

	/// <summary>
	/// 戻るボタン参照.
	/// </summary>
	public ExButton BackButton
	{
		get { return backBtn_; }
	}

	/// <summary>
	/// 生成.
	/// </summary>
	/// <param name="parent">親オブジェクト.</param>
	/// <param name="dataList">表示データ情報.</param>
	public void Initialize(UnityEngine.Transform parent, MenuYaorozuPictureBookDataList dataList)
	{
		animObject_ = new MenuAnimatorObject(parent, cacheObj_.I, "GraceUnit");
		effective_ = animObject_.RootObject.AddComponent<MenuGraceMatchingEffectiveDialog>();

		// コレクション率データ
		UnityEngine.Transform rootTr = animObject_.RootObject.transform;
		TMPro.TextMeshProUGUI leftText = rootTr.Find("CollectionRate/NumberLeft").GetComponent<TMPro.TextMeshProUGUI>();
		TMPro.TextMeshProUGUI rightText = rootTr.Find("CollectionRate/NumberRight").GetComponent<TMPro.TextMeshProUGUI>();
		// Cleared here and handed to the layout, which is expected to fill in the collection rate.
		leftText.text = string.Empty;
		rightText.text = string.Empty;

		// レイアウト
		UnityEngine.Transform rootLayoutTr = rootTr.Find("ContentsSpace/scroll");
		layout_ = new MenuGraceMatchingLayout(rootLayoutTr, leftText, rightText, dataList);
		layout_.Setup();

		// ボタン
		backBtn_ = rootTr.Find("BackBtn").GetComponent<ExButton>();
		gotoBtn_ = rootTr.Find("PictureBookBtn").GetComponent<ExButton>();
		packBtn_ = rootTr.Find("ResultBtn").GetComponent<ExButton>();
		// The achievement button only opens the achievement dialog added to this same root object.
		packBtn_.onClick.AddListener(effective_.Show);
	}

	/// <summary>
	/// 表示処理.
	/// </summary>
	/// <param name="isActive">True表示.</param>
	public void SetActive(bool isActive)
	{
		if (isActive == true) {
			animObject_.Animator.In();
		} else {
			animObject_.Animator.Out();
		}
	}
}
