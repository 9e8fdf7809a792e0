/// <summary>
/// ガチャボーナス放出マスターデータ.
/// </summary>
public class GachaBonusDischargeMasterData : UniqueMasterData
{
	/// <summary>
	/// ID.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int id_;

	/// <summary>
	/// アイテムタイプ.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public ItemType itemType_;

	/// <summary>
	/// アイテムID.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int itemId_;

	/// <summary>
	/// アイテム数.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int itemNum_;


	/// <summary>
	/// ユニークID.
	/// </summary>
	/// <value>The I.</value>
	public override object ID { get { return id_; } }


	/// <summary>
	/// ガチャ放出データの取得.
	/// </summary>
	/// <param name="id">ID.</param>
	public static GachaBonusDischargeMasterData Load(int id)
	{
		// This is the same guard as the other loaders: an invalid ID returns null without a
		// resource load.
		if (!UniqueMasterData.IsValidId(id))
		{
			return null;
		}
		return ResourceLoader.Load<GachaBonusDischargeMasterData>(id, ResourceLoader.DataFolder.GachaBonusDischarge);
	}

	/// <summary>
	/// バリデートチェック.
	/// </summary>
	protected override void VALID_CHECK_IMPL()
	{
		// The item type and ID must form an item that IsValidItem accepts.
		ASSERT_CHECK_IS_TRUE(UserPossessionData.IsValidItem(itemType_, itemId_), "{0}-{1}".Formats(itemType_, itemId_), "Item");
	}
}
