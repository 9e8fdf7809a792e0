/*
 * Defines NPC records, an id and an icon id with no SQLField attributes, and their bundle, which
 * is loaded as "Npc" from the MapAction folder. Validation passes each iconYaorozuId_ to
 * CharaIconUtility.LoadCharaSdIcon through ASSERT_CHECK, so a missing character icon is reported.
 * Load(int) returns null for an invalid or absent id.
 */
using System;
using System.Linq;

[Serializable]
public class MapActionNpcMasterData
{
	[MasterDataField]
	public int	id_;

	[MasterDataField]
	public int	iconYaorozuId_;
}

public class MapActionNpcMasterDataBundle : MasterDataBundle<MapActionNpcMasterData>
{
	public const string fileName_ = "Npc";
	
	// リソースの存在チェックの無名メソッドマッピング
	static Func<int, UnityEngine.Sprite> FIND_SPRITE_CHARASD_ = CharaIconUtility.LoadCharaSdIcon;
	
	
	protected override void VALID_CHECK_IMPL(int index, MapActionNpcMasterData element)
	{
		ASSERT_CHECK(FIND_SPRITE_CHARASD_, element.iconYaorozuId_, "IconYaorozuId"); 
	}
	
	public static MapActionNpcMasterDataBundle Load()
	{
		return ResourceLoader.Load<MapActionNpcMasterDataBundle>(fileName_, ResourceLoader.DataFolder.MapAction);
	}
	
	public static MapActionNpcMasterData Load(int id)
	{
		if (UniqueMasterData.IsValidId(id) == false)
		{
			return null;
		}
		
		var bundle = Load();
		MapActionNpcMasterData data = bundle.values_.FirstOrDefault(x => x.id_ == id);
		return data;
	}
}
