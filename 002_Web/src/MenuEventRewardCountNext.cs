/*
 * Base of the count-style reward plates. Initialize places a gift item icon under PosIcon from the
 * plate's item info and, when the prefab has them, writes the item name and, under it, the item
 * count. Each subclass overrides OriginalObject, and as a virtual property the most-derived prefab
 * is the one returned.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using starling;

// ビクトリーリワードの報酬個数表記
public class MenuEventRewardCountNext : MenuEventRewardPlateBase
{
	private CachedGameObject cacheObj_ = new CachedGameObject("UI/Event/NextRewardCount");

	// member
	private MenuGiftItem giftItem_;		// プレゼントアイテム

	public MenuEventRewardCountNext(Transform parent, MenuEventRewardPlateInfo info)
		: base(parent, info)
	{
	}

	protected override GameObject OriginalObject { get { return cacheObj_.I; } }

	public override void Initialize()
	{
		base.Initialize();

		// giftItem
		giftItem_ = new MenuGiftItem(Root.Find("PosIcon"));
		giftItem_.Setup(ItemInfo);

		// 名前
		Transform nameObj = Root.Find("Name");
		if (nameObj != null)
		{
			TextMeshProUGUI nameText = nameObj.GetComponent<TextMeshProUGUI>();
			nameText.text = giftItem_.Data.Name;
			// 個数
			Transform numObj = nameObj.Find("Val");
			if (numObj != null)
			{
				TextMeshProUGUI numText = numObj.GetComponent<TextMeshProUGUI>();
				numText.text = ItemInfo.Num.ToString();
			}
		}
	}
}
