/*
 * Loads lottery card rows keyed by id from the LotteryCard folder and checks that each row's icon
 * loads through ItemIconUtility.
 */
using UnityEngine;
using System.Collections.Generic;

public class LotteryCardMasterDataBundle : MasterDataDictionaryBundle<int, LotteryCardMasterData>
{
	public const string fileName_ = "LotteryCard";

	protected override int KeySelector(LotteryCardMasterData master) { return master.id_; }

	protected override void VALID_CHECK_IMPL(int index, LotteryCardMasterData element)
	{
		ASSERT_CHECK(ItemIconUtility.LoadItemSprite, element.iconName_, "Icon", false);
	}

	public static LotteryCardMasterDataBundle Load()
	{
		return ResourceLoader.Load<LotteryCardMasterDataBundle>(fileName_, ResourceLoader.DataFolder.LotteryCard);
	}

	public static LotteryCardMasterData Load(int id)
	{
		// Invalid ids return null before the bundle is loaded.
		if (!UniqueMasterData.IsValidId(id)) { return null; }
		return Load().GetValueOrDefaultWithNullCheck(id);
	}

	public static List<LotteryCardMasterData> LoadAll()
	{
		var bundle = Load();
		// A missing bundle yields a new empty list; otherwise the bundle's own values_ list is
		// returned directly.
		if (bundle == null) return new List<LotteryCardMasterData>();

		return bundle.values_;
	}
}
