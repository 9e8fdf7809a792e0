/*
 * The most-derived count-style reward plate. It builds on the loop plate's layout with its own
 * prefab, then shows the needed event points and the point icon. The point text starts at the
 * master's needed points, and SetNeedPoint can rewrite it later. Both children are optional, and a
 * plate without PointVal ignores SetNeedPoint.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using starling;

// ビクトリーリワードの報酬個数表記
public class MenuEventRewardCount : MenuEventRewardCountLoop, IMenuEventRewardSetPoint
{
	private CachedGameObject cacheObj_ = new CachedGameObject("UI/Event/RewardCount");

	// member
	private TextMeshProUGUI pointText_;		// ポイントテキスト
	private Sprite pointIcon_;				// ポイントのアイコン

	public MenuEventRewardCount(Transform parent, MenuEventRewardPlateInfo info)
		: base(parent, info)
	{
		pointText_ = null;

		pointIcon_ = info.PointIcon;
	}

	protected override GameObject OriginalObject { get { return cacheObj_.I; } }

	public override void Initialize()
	{
		base.Initialize();

		// ポイントテキスト
		Transform child = Root.Find("PointVal");
		if (child != null)
		{
			pointText_ = child.GetComponent<TextMeshProUGUI>();
			pointText_.text = MasterData.neededEventPoint_.ToString();
		}

		// ポイントのアイコン
		Transform child2 = Root.Find("PosPointIcon");
		if (child2 != null)
		{
			Image icon = child2.GetComponent<Image>();
			icon.sprite = pointIcon_;
		}
	}

	// 必要ポイントの変更
	public void SetNeedPoint(int needPoint)
	{
		if (pointText_ == null)
		{
			return;
		}

		pointText_.text = needPoint.ToString();
	}
}
