/*
 * Supplies the cached GachaGetSingleRare and GachaRogoRare prefabs to the base class, which builds
 * the character, logo and name reveal from them.
 */
using UnityEngine;
using starling;

public class MenuGachaGiftR : MenuGachaGiftBase
{
	private CachedGameObject cacheChara_ = new CachedGameObject (
		"UI/Gacha/GachaPerformance/GachaGetSingleRare");
	private CachedGameObject cacheRogo_ = new CachedGameObject (
		"UI/Gacha/GachaPerformance/GachaRogoRare");

    public MenuGachaGiftR(Transform posChara, Transform posInfo) 
        : base(posChara, posInfo) 
	{
        Create(cacheChara_.I, cacheRogo_.I);
	}
}
