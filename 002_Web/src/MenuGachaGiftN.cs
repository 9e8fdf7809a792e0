/*
 * Supplies the cached GachaGetSingleNRare and GachaRogoNormalRare prefabs to the base class, which
 * builds the character, logo and name reveal from them.
 */
using UnityEngine;
using starling;

public class MenuGachaGiftN : MenuGachaGiftBase
{
	private CachedGameObject cacheItem_ = new CachedGameObject (
		"UI/Gacha/GachaPerformance/GachaGetSingleNRare");
	private CachedGameObject cacheRogo_ = new CachedGameObject (
		"UI/Gacha/GachaPerformance/GachaRogoNormalRare");

    public MenuGachaGiftN(Transform posItem, Transform posInfo) 
        : base(posItem, posInfo)
	{
        Create(cacheItem_.I, cacheRogo_.I);
	}
}
