/*
 * Supplies the cached GachaGetSingleURare and GachaRogoUR prefabs to the base class, which builds
 * the character, logo and name reveal from them.
 */
using UnityEngine;
using starling;

public class MenuGachaGiftUR : MenuGachaGiftBase
{
	private CachedGameObject cacheItem_ = new CachedGameObject (
		"UI/Gacha/GachaPerformance/GachaGetSingleURare");
	private CachedGameObject cacheRogo_ = new CachedGameObject (
		"UI/Gacha/GachaPerformance/GachaRogoUR");

    public MenuGachaGiftUR(Transform posItem, Transform posInfo) 
        : base(posItem, posInfo) 
	{
        Create(cacheItem_.I, cacheRogo_.I);
    }
}
