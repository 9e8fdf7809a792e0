/// <summary>
/// Set layout whose unit positions are split into a top and a bottom row.
/// </summary>
public class MenuGraceMatchingUnitMax : MenuGraceMatchingGroup
{
	/// <summary>
	/// キャッシュ.
	/// </summary>
	private starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/Yaorozu/GraceUnit/GraceUnitMaximum");

	/// <summary>
	/// Initializes a new instance of the <see cref="MenuGraceMatchingUnitMax"/> class.
	/// </summary>
	/// <param name="parent">親オブジェクト.</param>
	/// <param name="data">マッチングデータ.</param>
	/// <param name="yaorozuList">やおろずリスト.</param>
	public MenuGraceMatchingUnitMax(UnityEngine.Transform parent, GraceMatchingData data, System.Collections.Generic.List<YaorozuData> yaorozuList) :
	base(parent, data, yaorozuList) {}

	/// <summary>
	/// セットアップ.
	/// </summary>
	/// <param name="objectName">オブジェクト名.</param>
	/// <param name="numText">枚数Text.</param>
	public void Setup(string objectName, TMPro.TextMeshProUGUI numText)
	{
		CreateObject(cacheObj_.I, objectName);
		UnityEngine.Transform parentTop = RootObject.transform.Find("CharaSpace/UnitTop");
		UnityEngine.Transform parentUnder = RootObject.transform.Find("CharaSpace/UnitUnder");
		// Top-row positions come first, then bottom-row positions offset by the top count; with 3
		// top and 4 bottom, bottom child 0 goes to index 3.
		UnityEngine.Transform[] posTrs = new UnityEngine.Transform[parentTop.childCount + parentUnder.childCount];
		for (int i = 0, iMax = parentTop.childCount; i < iMax; ++i) {
			posTrs[i] = parentTop.GetChild(i);
		}
		for (int i = 0, iMax = parentUnder.childCount; i < iMax; ++i) {
			posTrs[i + parentTop.childCount] = parentUnder.GetChild(i);
		}

		Setup(posTrs, numText);
	}
}
