/*
 * Extends the treasure-box record with an unlock condition made of a type, an id and a count, and
 * gives it its own bundle file, "MultiTreasureBox". Validation runs the shared reward table check
 * first. For ItemPossession unlocks it then requires unlockId_ to name an existing map item whose
 * type is Quest. Lookup by id follows the other map-action bundles.
 */
using System;
using System.Linq;

[Serializable]
public class MapActionMultiTreasureBoxMasterData : MapActionTreasureBoxMasterData
{
	[MasterDataField, SQLField]
	public MapActionMultiTreasureBoxUnlockType	unlockType_;
	
	[MasterDataField, SQLField]
	public int									unlockId_;
	
	[MasterDataField, SQLField]
	public int									unlockNum_;
}

public class MapActionMultiTreasureBoxMasterDataBundle : MapActionTreasureBoxMasterDataBundle<MapActionMultiTreasureBoxMasterData>
{
	public const string fileName_ = "MultiTreasureBox";
	
	protected override void VALID_CHECK_IMPL(int index, MapActionMultiTreasureBoxMasterData element)
	{
		// Runs the rewardTableIds_ check inherited from the generic treasure-box bundle; without
		// this call it would be skipped here.
		base.VALID_CHECK_IMPL(index, element);

		if (element.unlockType_ == MapActionMultiTreasureBoxUnlockType.ItemPossession)
		{
			var item = MapItemMasterData.Load(element.unlockId_);
			ASSERT_CHECK_IS_NOT_NULL(item, "MapItem");
			// Stops Type from being read on a null item after the not-null assertion has already
			// reported it.
			if (item != null)
			{
				ASSERT_CHECK_IS_TRUE(item.Type == MapItemType.Quest, item.Type, "MapItemType must be Quest");
			}
		}
	}
	
	public static MapActionMultiTreasureBoxMasterDataBundle Load()
	{
		return ResourceLoader.Load<MapActionMultiTreasureBoxMasterDataBundle>(fileName_, ResourceLoader.DataFolder.MapAction);
	}
	
	public static MapActionMultiTreasureBoxMasterData Load(int id)
	{
		if (!UniqueMasterData.IsValidId(id))
		{
			return null;
		}
		
		MapActionMultiTreasureBoxMasterDataBundle bundle = MapActionMultiTreasureBoxMasterDataBundle.Load();
		MapActionMultiTreasureBoxMasterData data = bundle.values_.FirstOrDefault(x => x.id_ == id);
		return data;
	}
}
