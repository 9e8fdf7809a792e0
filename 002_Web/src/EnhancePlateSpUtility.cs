/*
 * Plate for an SP increase. MakeObject instantiates the SP prefab, and EnhancePlateStatusUtility
 * writes Info.Amount into it.
 */
using UnityEngine;

using starling;

public class EnhancePlateSpUtility : EnhancePlateStatusUtility
{
	CachedGameObject	cacheObj_ = new CachedGameObject("UI/Yaorozu/Compound/StatusRelease/StatusReleaseSp");
	/// <summary>
	/// The base constructor calls MakeObject. cacheObj_ is ready there because field initializers
	/// run before the base constructor.
	/// </summary>
	public EnhancePlateSpUtility(Transform parent, Info copyInfo, MenuYaorozuEnhanceInfoDataList enhanceInfo) : base(parent, copyInfo, enhanceInfo)
	{
	}

	protected sealed override GameObject MakeObject(Transform posPlate)
	{
		return MenuInstantiateObject.Instantiate(posPlate, cacheObj_.I, "StatusReleaseSp");
	}


	public class Info : StatusInfo, IMenuYaorozuEnhanceInfoData
	{
		public Info(int amount) : base(amount)
		{
		}
		public EnhancePlateUtility MakeEnhancePlate(Transform parent, MenuYaorozuEnhanceInfoDataList enhanceInfo)
		{
			// Links this Info to its plate type.
			return new EnhancePlateSpUtility(parent, this, enhanceInfo);
		}
	}
}
