/*
 * Plate for an HP increase. MakeObject instantiates the HP prefab, and EnhancePlateStatusUtility
 * writes Info.Amount into it.
 */
using UnityEngine;

using starling;

public class EnhancePlateHpUtility : EnhancePlateStatusUtility
{
	CachedGameObject	cacheObj_ = new CachedGameObject("UI/Yaorozu/Compound/StatusRelease/StatusReleaseHp");
	/// <summary>
	/// The base constructor calls MakeObject. cacheObj_ is usable there because field initializers
	/// run before the base constructor.
	/// </summary>
	public EnhancePlateHpUtility(Transform parent, Info copyInfo, MenuYaorozuEnhanceInfoDataList enhanceInfo) : base(parent, copyInfo, enhanceInfo)
	{
	}

	protected sealed override GameObject MakeObject(Transform posPlate)
	{
		return MenuInstantiateObject.Instantiate(posPlate, cacheObj_.I, "StatusReleaseHp");
	}

	public class Info : StatusInfo, IMenuYaorozuEnhanceInfoData
	{
		public Info(int amount) : base(amount)
		{
		}
		public EnhancePlateUtility MakeEnhancePlate(Transform parent, MenuYaorozuEnhanceInfoDataList enhanceInfo)
		{
			// Links this Info to its plate type.
			return new EnhancePlateHpUtility(parent, this, enhanceInfo);
		}
	}
}
