/*
 * Defines the treasure-box record and a generic bundle base for every bundle whose record type
 * derives from it, so the multi treasure box inherits the same reward check. The base first passes
 * rewardTableIds_ through SelfOrEmpty, then passes each string to RewardTableMasterData.Load
 * through ASSERT_CHECK. The concrete bundle loads "TreasureBox" from the MapAction folder and
 * finds records by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class MapActionTreasureBoxMasterData
{
	[MasterDataField, SQLField]
	public int							id_;

	[MasterDataField, SQLField]
	public MapActionTreasureBoxType 	type_;

	[MasterDataField(IsValueArray = true), SQLField, SQLFieldRename("rewards"), SQLColumnString(24)]
	public string[]						rewardTableIds_;

	[MasterDataField, SQLField]
	public int							successRate_;
}

/// <summary>
/// The constraint on T lets subclasses keep this check while storing a derived record type.
/// </summary>
public abstract class MapActionTreasureBoxMasterDataBundle<T> : MasterDataBundle<T> where T : MapActionTreasureBoxMasterData, new()
{
	// リソースの存在チェックの無名メソッドマッピング
	static Func<string, List<RewardTableMasterData>> FIND_REWARDTABLE_ = RewardTableMasterData.Load;
	
	protected override void VALID_CHECK_IMPL(int index, T element)
	{
		foreach (string id in element.rewardTableIds_.SelfOrEmpty())
		{
			ASSERT_CHECK(FIND_REWARDTABLE_, id, "Reward");
		}
	}
}

public class MapActionTreasureBoxMasterDataBundle : MapActionTreasureBoxMasterDataBundle<MapActionTreasureBoxMasterData>
{
	public const string fileName_ = "TreasureBox";
	
	public static MapActionTreasureBoxMasterDataBundle Load()
	{
		return ResourceLoader.Load<MapActionTreasureBoxMasterDataBundle>(fileName_, ResourceLoader.DataFolder.MapAction);
	}
	
	public static MapActionTreasureBoxMasterData Load(int id)
	{
		if (!UniqueMasterData.IsValidId(id))
		{
			return null;
		}
		
		MapActionTreasureBoxMasterDataBundle bundle = MapActionTreasureBoxMasterDataBundle.Load();
		MapActionTreasureBoxMasterData data = bundle.values_.FirstOrDefault(x => x.id_ == id);
		return data;
	}
}
