/*
 * Loads the gathering master-data bundle from the MapAction data folder and finds single records
 * by id. Validation requires each record to carry exactly five reward table ids, and passes each
 * id to RewardTableMasterData.Load through ASSERT_CHECK. The id lookup returns null for an id that
 * UniqueMasterData.IsValidId rejects or that has no record.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class MapActionGatheringMasterDataBundle : MasterDataBundle<MapActionGatheringMasterData>
{
	public const string fileName_ = "Gathering";
	
	// リソースの存在チェックの無名メソッドマッピング
	static Func<string, List<RewardTableMasterData>> f_find_rewards_= RewardTableMasterData.Load;
	
	protected override void VALID_CHECK_IMPL(int index, MapActionGatheringMasterData element)
	{
		ASSERT_CHECK_IS_TRUE(element.rewards_.Length==5, element.rewards_.Length, "Invalid Reward Table Num");
		
		foreach(var rewardTableId in element.rewards_){
			ASSERT_CHECK(f_find_rewards_, rewardTableId, "Reward"); 
		}
	}
	
	public static MapActionGatheringMasterDataBundle Load()
	{
		return ResourceLoader.Load<MapActionGatheringMasterDataBundle>(fileName_, ResourceLoader.DataFolder.MapAction);
	}
	
	public static MapActionGatheringMasterData Load(int id)
	{
		if (!UniqueMasterData.IsValidId(id))
		{
			return null;
		}
		
		MapActionGatheringMasterDataBundle bundle = MapActionGatheringMasterDataBundle.Load();
		// Scans values_ in order on every call, so if an id is duplicated the earliest record
		// wins.
		MapActionGatheringMasterData data = bundle.values_.FirstOrDefault(x => x.id_ == id);
		return data;
	}
}
