/*
 * Plate for an attack increase. MakeObject instantiates the attack prefab, and
 * EnhancePlateStatusUtility writes Info.Amount into it.
 */
using UnityEngine;

using starling;

public class EnhancePlateStrengthUtility : EnhancePlateStatusUtility
{
	CachedGameObject	cacheObj_ = new CachedGameObject("UI/Yaorozu/Compound/StatusRelease/StatusReleaseAtk");

	/// <summary>
	/// The base constructor calls MakeObject. cacheObj_ is usable there because field initializers
	/// run before the base constructor.
	/// </summary>
	public EnhancePlateStrengthUtility(Transform parent, Info copyInfo, MenuYaorozuEnhanceInfoDataList enhanceInfo) : base(parent, copyInfo, enhanceInfo)
	{
	}

	protected sealed override GameObject MakeObject(Transform posPlate)
	{
		return MenuInstantiateObject.Instantiate(posPlate, cacheObj_.I, "StatusReleaseAtk");
	}


	public class Info : StatusInfo, IMenuYaorozuEnhanceInfoData
	{
		public Info(int amount) : base(amount)
		{
		}
		public EnhancePlateUtility MakeEnhancePlate(Transform parent, MenuYaorozuEnhanceInfoDataList enhanceInfo)
		{
			// Links this Info to its plate type.
			return new EnhancePlateStrengthUtility(parent, this, enhanceInfo);
		}
	}
}
