/*
 * Loads the banner rows from the Menu/Banner/Banner resource, and validation requires each row to
 * have a sprite.
 */
using UnityEngine;


public class BannerMasterDataBundle
	: MasterDataBundle<BannerMasterData>
{
	public BannerMasterDataBundle(){}

	public static BannerMasterDataBundle Load()
	{
		return ResourceLoader.Load<BannerMasterDataBundle>("Menu/Banner/Banner",
			ResourceLoader.DataFolder.Root);
	}

	protected override void VALID_CHECK_IMPL(
		int index,
		BannerMasterData element)
	{
		ASSERT_CHECK_IS_NOT_NULL(element.sprite_, "Sprite");
	}
}
