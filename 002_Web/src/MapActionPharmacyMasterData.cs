/*
 * Defines pharmacy records, an id plus an array of shop table ids, and their bundle, which is
 * loaded as "Pharmacy" from the MapAction folder. Validation passes every entry of shopTableIds_
 * to ShopTableMasterData.LoadAll through ASSERT_CHECK. Lookup by id returns null for an invalid or
 * absent id.
 */
using System;
using System.Linq;

[Serializable]
public class MapActionPharmacyMasterData
{
	[MasterDataField, SQLField]
	public int 		id_;
    
	[MasterDataField(IsValueArray = true), SQLField]
	public int[]	shopTableIds_;
}

public class MapActionPharmacyMasterDataBundle : MasterDataBundle<MapActionPharmacyMasterData>
{
	public const string fileName_ = "Pharmacy";
	
	// 商品テーブルの存在チェックの無名メソッドマッピング
	static Func<int, ShopTableMasterData[]> FIND_SHOPTABLE_ = ShopTableMasterData.LoadAll;
	
	
	protected override void VALID_CHECK_IMPL(int index, MapActionPharmacyMasterData element)
	{
		foreach (int id in element.shopTableIds_)
		{
			ASSERT_CHECK(FIND_SHOPTABLE_, id, "ShopTable");
		}
	}
	
	public static MapActionPharmacyMasterDataBundle Load()
	{
		return ResourceLoader.Load<MapActionPharmacyMasterDataBundle>(fileName_, ResourceLoader.DataFolder.MapAction);
	}
	
	public static MapActionPharmacyMasterData Load(int id)
	{
		if (UniqueMasterData.IsValidId(id) == false)
		{
			return null;
		}
		
		var bundle = Load();
		// The first match wins, so a duplicated id yields the earlier record.
		MapActionPharmacyMasterData data = bundle.values_.FirstOrDefault(x => x.id_ == id);
		return data;
	}
}
