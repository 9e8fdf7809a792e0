/// <summary>
/// ガチャ放出マスターデータ.
/// </summary>
public class GachaDischargeMasterDataBundle : MasterDataBundle<GachaDischargeMasterData>
{
	/// <summary>
	/// Resources上のファイル名.
	/// </summary>
	public const string fileName_ = "GachaDischarge";

	/// <summary>
	/// マスターデータの読み込み.
	/// </summary>
	/// <remarks>
	/// Resources/MasterData配下から、該当のバンドルを読み込みます.
	/// </remarks>
	public static GachaDischargeMasterDataBundle Load()
	{
		return ResourceLoader.Load<GachaDischargeMasterDataBundle>(fileName_, ResourceLoader.DataFolder.GachaDischarge);
	}

	protected override void VALID_CHECK_IMPL(int index, GachaDischargeMasterData element)
	{
		// Every discharge row must name an item that UserPossessionData.IsValidItem accepts.
		ASSERT_CHECK_IS_TRUE(UserPossessionData.IsValidItem(element.itemType_, element.itemId_), "{0}({1})".Formats(element.itemType_, element.itemId_), "Item");

		if (element.itemType_ == ItemType.Yaorozu)
		{
			// 乙ロズ固有の挙動
			var yaorozuData = YaorozuMasterData.Load(element.itemId_);
			// If the yaorozu ID does not load, the level and rarity checks are skipped.
			if (yaorozuData != null)
			{
				// For yaorozu rows itemNum_ is read as a level, so it may not exceed the yaorozu's
				// maxLimitLevel_, and the row's rarity must equal its character's rarity.
				ASSERT_CHECK_IS_TRUE(element.itemNum_ <= yaorozuData.maxLimitLevel_, "Invalid Level( {0} / {1})".Formats(element.itemNum_, yaorozuData.maxLimitLevel_));
				ASSERT_CHECK_IS_TRUE(element.itemRarity_ == yaorozuData.character_.rarity_, "Rarity mismatch {0} != {1}".Formats(element.itemRarity_, yaorozuData.character_.rarity_));
			}
		}
		

		// Equipment slots pass true, so an empty slot is allowed while a filled one must load.
		ASSERT_CHECK<EquipmentMasterData>(EquipmentMasterData.Load, element.equipment1_, "Equipment1", true);
		ASSERT_CHECK<EquipmentMasterData>(EquipmentMasterData.Load, element.equipment2_, "Equipment2", true);
	}
}
