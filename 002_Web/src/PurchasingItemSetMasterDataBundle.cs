/*
 * Loads purchasable item set rows and checks that each row's item type and ID name a valid item.
 */
using UnityEngine;


public class PurchasingItemSetMasterDataBundle
	: MasterDataBundle<PurchasingItemSetMasterData>
{
	public PurchasingItemSetMasterDataBundle(){}

	protected override void VALID_CHECK_IMPL(
		int index,
		PurchasingItemSetMasterData element)
	{
		// The header joins type and ID with a dash, e.g. an item ID of 12 gives "<type>-12".
		ASSERT_CHECK_IS_TRUE(UserPossessionData.IsValidItem(element.itemType_, element.itemId_),
			element.itemType_ + "-" + element.itemId_,
			"Item");
	}

	public static PurchasingItemSetMasterDataBundle Load()
	{
		return ResourceLoader.Load<PurchasingItemSetMasterDataBundle>(
			"PurchasingItemSet",
			ResourceLoader.DataFolder.PurchaseItemSet);
	}
}
