/*
 * Plate for a hit-count increase. MakeObject instantiates the hit prefab, and
 * EnhancePlateStatusUtility writes Info.Amount into it.
 */
using UnityEngine;

using starling;

public class EnhancePlateHitNumUtility : EnhancePlateStatusUtility
{
	CachedGameObject	cacheObj_ = new CachedGameObject("UI/Yaorozu/Compound/StatusRelease/StatusReleaseHit");
	/// <summary>
	/// The base constructor calls MakeObject, which reads cacheObj_. Field initializers run before
	/// the base constructor, so the field is already set.
	/// </summary>
	public EnhancePlateHitNumUtility(Transform parent, Info copyInfo, MenuYaorozuEnhanceInfoDataList enhanceInfo) : base(parent, copyInfo, enhanceInfo)
	{
	}

	protected sealed override GameObject MakeObject(Transform posPlate)
	{
		return MenuInstantiateObject.Instantiate(posPlate, cacheObj_.I, "StatusReleaseHit");
	}

	public class Info : StatusInfo, IMenuYaorozuEnhanceInfoData
	{
		public Info(int amount) : base(amount)
		{
		}
		/// <summary>
		/// Links this Info to its plate type.
		/// </summary>
		public EnhancePlateUtility MakeEnhancePlate(Transform parent, MenuYaorozuEnhanceInfoDataList enhanceInfo)
		{
			return new EnhancePlateHitNumUtility(parent, this, enhanceInfo);
		}
	}
}
