/*
 * Defines the inn record, an id plus a useZenny_ integer, and its bundle, which is loaded as "Inn"
 * from the MapAction folder. Load(int) returns null for an invalid id and otherwise the first
 * record whose id matches, or null if no record matches.
 */
using System;
using System.Linq;

[Serializable]
public class MapActionInnMasterData
{
	[MasterDataField, SQLField]
	public int	id_;
	
	[MasterDataField, SQLField]
	public int	useZenny_;
}

public class MapActionInnMasterDataBundle : MasterDataBundle<MapActionInnMasterData>
{
	public const string fileName_ = "Inn";
	
	protected override void VALID_CHECK_IMPL(int index, MapActionInnMasterData element)
	{
		// 他のリソース参照チェックが無い場合は空のままで良い
	}
	
	public static MapActionInnMasterDataBundle Load()
	{
		return ResourceLoader.Load<MapActionInnMasterDataBundle>(fileName_, ResourceLoader.DataFolder.MapAction);
	}
	
	public static MapActionInnMasterData Load(int id)
	{
		if (UniqueMasterData.IsValidId(id) == false)
		{
			return null;
		}
		
		var bundle = Load();
		MapActionInnMasterData data = bundle.values_.FirstOrDefault(x => x.id_ == id);
		return data;
	}
}
