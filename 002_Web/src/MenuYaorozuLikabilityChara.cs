/// <summary>
/// Builds one picture-book entry for a character. Setup instantiates the cached prefab under the
/// parent and hides the SD image with a clear color. It shows the nickname only when the grace rate
/// is positive, shows a mark when the user owns the character, and fills two sliders from the
/// likability values. It then attaches a coroutine that loads the deform image and the grace icon
/// asynchronously. Once both are loaded, it tints the image bright, half or silhouette according to
/// the rate. Setup must run first because the coroutine reads object_ and yaorozuData_.
/// </summary>
public class MenuYaorozuLikabilityChara
{
	/// <summary>
	/// キャッシュ.
	/// </summary>
	private starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/Yaorozu/PictureBook/PictureBookChara");

	/// <summary>
	/// 親オブジェクト.
	/// </summary>
	private UnityEngine.Transform parent_;

	/// <summary>
	/// オブジェクト.
	/// </summary>
	private UnityEngine.GameObject object_;

	/// <summary>
	/// 表示中のやおろずデータ.
	/// </summary>
	private YaorozuData yaorozuData_;

	/// <summary>
	/// Initializes a new instance of the <see cref="MenuYaorozuLikabilityChara"/> class.
	/// </summary>
	/// <param name="parent">親オブジェクト.</param>
	public MenuYaorozuLikabilityChara(UnityEngine.Transform parent)
	{
		parent_ = parent;
		object_ = null;
		yaorozuData_ = null;
	}

	/// <summary>
	/// ルートオブジェクト参照.
	/// </summary>
	public UnityEngine.GameObject RootObject
	{
		get { return object_; }
	}

	/// <summary>
	/// セットアップ.
	/// </summary>
	/// <param name="yaorozuData">表示するやおろずデータ.</param>
	public void Setup(YaorozuData yaorozuData)
	{
		yaorozuData_ = yaorozuData;
		// The instance name includes the master id, so each entry gets a distinct name.
		object_ = MenuInstantiateObject.Instantiate(parent_, cacheObj_.I, "PictureBookChara" + yaorozuData_.MasterId.ToString());
		UnityEngine.Transform rootTr = object_.transform;
		UnityEngine.UI.Image sdImg = rootTr.Find("SDChara").GetComponent<UnityEngine.UI.Image>();
		// A clear color hides the image until the loaded sprite is assigned.
		sdImg.color = UnityEngine.Color.clear;

		TMPro.TextMeshProUGUI nameText = rootTr.Find("Name").GetComponent<TMPro.TextMeshProUGUI>();
		// グレイス未取得は「？」扱い
		// 名前をあたえるとすれば仮名扱いになるが、別表記をできなかったのでこの判断にて回避
		if (yaorozuData_.LikabilityGraceRate > 0.0f) {
			nameText.text = yaorozuData_.masterData_.character_.nickName_;
		} else {
			nameText.text = MixedTextMasterData.GetValue("MenuGraceUnknownName");
		}

		// The mark is shown only when the user's list contains this master id.
		bool isValue = LoadUserData.User.YaorozuList.Exists(yaorozuData_.MasterId);

		UnityEngine.GameObject markObj = rootTr.Find("Mark").gameObject;
		markObj.SetActive(isValue);

		// Slider
		UnityEngine.UI.Slider onceObj = rootTr.Find("Slider/BarFirst").GetComponent<UnityEngine.UI.Slider>();
		UnityEngine.UI.Slider twiceObj = rootTr.Find("Slider/BarAfterFirst").GetComponent<UnityEngine.UI.Slider>();

		// The first bar clamps the rate to 0..1, so any rate above 1 shows it full.
		onceObj.value = UnityEngine.Mathf.Clamp01(yaorozuData_.LikabilityGraceRate);
		int likabilityGracePercent = yaorozuData_.LikabilityGracePercent;
		// A percent of 100 or less leaves the second bar empty; above that it cycles, e.g. 150
		// gives (49%100+1)*0.01=0.50, 200 gives 1.0 and 201 gives 0.01.
		if (likabilityGracePercent <= 100) {
			// 0~100% 単一ゲージ.
			twiceObj.value = 0.0f;
		} else {
			// 101%~ ダブルゲージ.
			// 100を超えた分を1~100の範囲に丸めて割合にする.
			twiceObj.value = (((likabilityGracePercent - 101) % 100 + 1) * 0.01f);
		}

		// アイコンとSDをコルーチンで非同期ロードする
		// なつき度リストからでしか呼ばれないので、ゲーム終了までロードしっぱなし扱いでもOK.
		MenuCoroutineComponent compo = object_.AddComponent<MenuCoroutineComponent>();
		// The coroutine runs on a component added to the entry's own object.
		compo.SetCoroutine(new MenuCoroutineFunc(new MenuCoroutineFunc.DelegateFunc(SetIconCoroutine)));
	}

	/// <summary>
	/// アイコン設定コルーチン.
	/// </summary>
	private System.Collections.IEnumerator SetIconCoroutine()
	{
		UnityEngine.Transform rootTr = object_.transform;
		UnityEngine.UI.Image sdImg = rootTr.Find("SDChara").GetComponent<UnityEngine.UI.Image>();
		UnityEngine.UI.Image grImg = rootTr.Find("IconGrace").GetComponent<UnityEngine.UI.Image>();

		// Both loads are requested before either wait, so they can proceed together.
		MenuImageHolderData deformImage = Singleton<MenuImageManager>.Instance.GetDeformChara(yaorozuData_.MasterId, MenuImageLoadType.Async);
		MenuImageHolderData graceImage = Singleton<MenuImageManager>.Instance.GetIconGrace(yaorozuData_.Rarity, MenuImageLoadType.Async);

		// Each wait is skipped when its image is already set.
		if (deformImage.IsSetImage == false) {
			yield return new UnityEngine.WaitUntil(delegate() {
				return deformImage.IsSetImage;
			});
		}
		sdImg.sprite = deformImage.Image;

		if (graceImage.IsSetImage == false) {
			yield return new UnityEngine.WaitUntil(delegate() {
				return graceImage.IsSetImage;
			});
		}
		grImg.sprite = graceImage.Image;

		// なつき度がMAXのときは明るく、
		// なつき度が中途半端なら半分の明るさ、0ならシルエットで表示される.
		if (yaorozuData_.LikabilityGraceRate >= 1.0f) {
			sdImg.color = LikabilityUpDialog.BrightColor;
			grImg.gameObject.SetActive(true);
		} else if (yaorozuData_.LikabilityGraceRate > 0.0f) {
			sdImg.color = LikabilityUpDialog.HalfColor;
			grImg.gameObject.SetActive(false);
		} else {
			sdImg.color = LikabilityUpDialog.SilhouetteColor;
			grImg.gameObject.SetActive(false);
		}

		yield return null;
	}
}
