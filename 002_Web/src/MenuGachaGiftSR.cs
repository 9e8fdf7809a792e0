/*
 * Supplies the cached GachaGetSingleSRare and GachaRogoSR prefabs to the base class, which builds
 * the character, logo and name reveal from them.
 */
using UnityEngine;
using starling;

public class MenuGachaGiftSR : MenuGachaGiftBase
{
	private CachedGameObject cacheItem_ = new CachedGameObject (
		"UI/Gacha/GachaPerformance/GachaGetSingleSRare");
	private CachedGameObject cacheRogo_ = new CachedGameObject (
		"UI/Gacha/GachaPerformance/GachaRogoSR");

    public MenuGachaGiftSR(Transform posItem, Transform posInfo) 
        : base(posItem, posInfo) 
	{
        Create(cacheItem_.I, cacheRogo_.I);
	}
}
