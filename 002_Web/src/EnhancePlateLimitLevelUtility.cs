/*
 * Builds a plate that shows how far the level cap rises. Info holds the amount, and
 * MakeEnhancePlate creates the plate. The constructor stores the Info before building, so the
 * instantiated prefab gets the amount as its number text.
 */
using TMPro;
using UnityEngine;
using starling;

public class EnhancePlateLimitLevelUtility : EnhancePlateUtility
{
	Info						copyInfo_ = null;

	CachedGameObject			cacheObj_ = new CachedGameObject("UI/Yaorozu/Compound/StatusRelease/StatusLvMaximum");

	public EnhancePlateLimitLevelUtility(Transform parent, Info copyInfo, MenuYaorozuEnhanceInfoDataList enhanceInfo) : base(parent, enhanceInfo)
	{
		copyInfo_ = copyInfo;
		// MakePlate needs copyInfo_, so it is assigned first.
		MakePlate(RootTransform.Find(rootFindName));
	}

	protected override void MakePlate(Transform posPlate)
	{
		var obj = MenuInstantiateObject.Instantiate(posPlate, cacheObj_.I, "StatusLvMaximum");

		// With no Info, the prefab is left with its default text.
		if(copyInfo_ == null)
		{
			return;
		}

		// This prefab keeps its number under Layout, not under Body/Layout as the status plates
		// do.
		var textNumber = obj.transform.Find("Layout/TextNumber").GetComponent<TextMeshProUGUI>();
		textNumber.text = copyInfo_.Amount.ToString();
	}

	public class Info : IMenuYaorozuEnhanceInfoData
	{
		public int Amount { get; private set; }
		public Info(int amount)
		{
			Amount = amount;
		}
		public EnhancePlateUtility MakeEnhancePlate(Transform parent, MenuYaorozuEnhanceInfoDataList enhanceInfo)
		{
			return new EnhancePlateLimitLevelUtility(parent, this, enhanceInfo);
		}
	}
}
