using System;

/// <summary>
/// ガチャ放出マスターデータ.
/// </summary>
[System.Serializable]
public class GachaDischargeMasterData
{
	/// <summary>
	/// ID.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int id_;

	/// <summary>
	/// ガチャ放出ID.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int gachaDischargeId_;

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
	/// アイテムレアリティ.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public RarityValue.Type itemRarity_;

	/// <summary>
	/// アイテム数.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int itemNum_;

	/// <summary>
	/// 抽選重み付け.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int weight_;

	/// <summary>
	/// 装備ID(装備1).
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int equipment1_;

	/// <summary>
	/// 装備ID2(装備2).
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int equipment2_;
}
