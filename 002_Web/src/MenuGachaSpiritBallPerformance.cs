/*
 * A paid performance whose root is named PaidPerformanceRoot, built from the cached
 * GachaPerformance and GachaRope prefabs.
 */
using UnityEngine;
using starling;
using TMPro;

public class MenuGachaSpiritBallPerformance : MenuGachaNormalPerformance
{
	private CachedGameObject cachePerform_ = new CachedGameObject (
		"UI/Gacha/GachaPerformance/GachaPerformance");
	private CachedGameObject cacheStrap_   = new CachedGameObject (
		"UI/Gacha/GachaPerformance/GachaRope");

    public MenuGachaSpiritBallPerformance(Transform parent, MenuGachaGift gift, GameObject detailRootObject) 
        : base(parent, "PaidPerformanceRoot", detailRootObject) 
    {
		CreateSingle(cachePerform_.I, cacheStrap_.I, gift);
    }

	/// <summary>
	/// Multi-gift form: the whole gift array is passed to CreateMulti, which sizes the aura by its
	/// length.
	/// </summary>
	public MenuGachaSpiritBallPerformance(Transform parent, MenuGachaGift[] gifts, GameObject detailRootObject) 
        : base(parent, "PaidPerformanceRoot", detailRootObject) 
    {
		CreateMulti(cachePerform_.I, cacheStrap_.I, gifts);
    }
}
