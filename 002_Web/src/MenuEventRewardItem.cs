/*
 * The most-derived item-style reward plate. After the loop plate's setup, it shows the needed
 * event points and the icon passed in the plate info. The text starts from the master's needed
 * points. SetNeedPoint replaces it, doing nothing when PointVal was missing or Initialize has not
 * run. The icon child is optional too.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using starling;

// ビクトリーリワードの報酬個数表記
public class MenuEventRewardItem : MenuEventRewardItemLoop, IMenuEventRewardSetPoint
{
	private CachedGameObject cacheObj_ = new CachedGameObject("UI/Event/RewardItem");

	// member
	private TextMeshProUGUI pointText_;		// ポイントテキスト
	private Sprite pointIcon_;				// ポイントのアイコン


	public MenuEventRewardItem(Transform parent, MenuEventRewardPlateInfo info)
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
		Transform child2 = Root.Find("PosPintIcon");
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
