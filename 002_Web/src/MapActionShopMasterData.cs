/*
 * Defines shop records, an id, shop table ids and a priceChangeRate_ float, and their bundle,
 * which is loaded as "Shop" from the MapAction folder. Validation checks every shop table id
 * through ShopTableMasterData.LoadAll. Load(int) returns the first record with that id, or null.
 */
using System;
using System.Linq;

[Serializable]
public class MapActionShopMasterData
{
	[MasterDataField, SQLField]
	public int 		id_;
    
	[MasterDataField(IsValueArray = true), SQLField, SQLFieldRename("map_sells_master_sells_id")]
	public int[]	shopTableIds_;
   
	[MasterDataField, SQLField]
	public float	priceChangeRate_;
}

public class MapActionShopMasterDataBundle : MasterDataBundle<MapActionShopMasterData>
{
	public const string fileName_ = "Shop";
	
	// 商品テーブルの存在チェックの無名メソッドマッピング
	static Func<int, ShopTableMasterData[]> FIND_SHOPTABLE_ = ShopTableMasterData.LoadAll;
	
	
	/// <summary>
	/// Only shopTableIds_ is validated here. priceChangeRate_ gets no range check, so any float
	/// passes.
	/// </summary>
	protected override void VALID_CHECK_IMPL(int index, MapActionShopMasterData element)
	{
		foreach (int id in element.shopTableIds_)
		{
			ASSERT_CHECK(FIND_SHOPTABLE_, id, "ShopTable");
		}
	}
	
	public static MapActionShopMasterDataBundle Load()
	{
		return ResourceLoader.Load<MapActionShopMasterDataBundle>(fileName_, ResourceLoader.DataFolder.MapAction);
	}
	
	public static MapActionShopMasterData Load(int id)
	{
		if (UniqueMasterData.IsValidId(id) == false)
		{
			return null;
		}
		
		var bundle = Load();
		MapActionShopMasterData data = bundle.values_.FirstOrDefault(x => x.id_ == id);
		return data;
	}
}
