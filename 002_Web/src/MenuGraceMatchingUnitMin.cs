/// <summary>
/// Set layout with one row of unit positions, in child order.
/// </summary>
public class MenuGraceMatchingUnitMin : MenuGraceMatchingGroup
{
	/// <summary>
	/// キャッシュ.
	/// </summary>
	private starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/Yaorozu/GraceUnit/GraceUnitMinimum");

	/// <summary>
	/// Initializes a new instance of the <see cref="MenuGraceMatchingUnitMin"/> class.
	/// </summary>
	/// <param name="parent">親オブジェクト.</param>
	/// <param name="data">マッチングデータ.</param>
	/// <param name="yaorozuList">やおろずリスト.</param>
	public MenuGraceMatchingUnitMin(UnityEngine.Transform parent, GraceMatchingData data, System.Collections.Generic.List<YaorozuData> yaorozuList) :
	base(parent, data, yaorozuList) {}

	/// <summary>
	/// セットアップ.
	/// </summary>
	/// <param name="objectName">オブジェクト名.</param>
	/// <param name="numText">枚数Text.</param>
	public void Setup(string objectName, TMPro.TextMeshProUGUI numText)
	{
		CreateObject(cacheObj_.I, objectName);
		UnityEngine.Transform parent = RootObject.transform.Find("CharaSpace/Unit");
		UnityEngine.Transform[] posTrs = new UnityEngine.Transform[parent.childCount];
		for (int i = 0, iMax = parent.childCount; i < iMax; ++i) {
			posTrs[i] = parent.GetChild(i);
		}

		Setup(posTrs, numText);
	}
}
