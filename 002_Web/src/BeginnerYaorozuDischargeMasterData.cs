/*
 * Lists starter equipment pairs tied to a yaorozu for beginners. Each row's yaorozu and equipment
 * ids are checked against their master tables. The bundle offers no lookup by id, so callers load
 * it whole.
 */
using System;

[Serializable]
public class BeginnerYaorozuDischargeMasterData
{
	[MasterDataField, SQLField]
	public int id_;

	[MasterDataField, SQLField]
	public int yaorozuId_;

	[MasterDataField, SQLField]
	public int equipment1_;

	[MasterDataField, SQLField]
	public int equipmetn2_;
}

[Serializable]
public class BeginnerYaorozuDischargeMasterDataBundle : MasterDataBundle<BeginnerYaorozuDischargeMasterData>
{
	public const string fileName_ = "BeginnerYaorozuDischarge";

	protected override void VALID_CHECK_IMPL(int index, BeginnerYaorozuDischargeMasterData element)
	{
		// The row index is formatted into each label, for example "index(3) Yaorozu", so a failure
		// points to its row. Only the two equipment checks pass true.
		ASSERT_CHECK(YaorozuMasterData.Load, element.yaorozuId_, "index({0}) Yaorozu".Formats(index), false);
		ASSERT_CHECK(EquipmentMasterData.Load, element.equipment1_, "index({0}) Equip1".Formats(index), true);
		ASSERT_CHECK(EquipmentMasterData.Load, element.equipmetn2_, "index({0}) Equip2".Formats(index), true);
	}

	public static BeginnerYaorozuDischargeMasterDataBundle Load()
	{
		// The path repeats the file name, giving
		// "BeginnerYaorozuDischarge/BeginnerYaorozuDischarge" under the Root folder.
		return ResourceLoader.Load<BeginnerYaorozuDischargeMasterDataBundle>("{0}/{0}".Formats(fileName_), ResourceLoader.DataFolder.Root);
	}
}
