/*
 * Dictionary bundle of mission rows keyed by Id, loaded from the Mission resource. Each row is
 * checked for the following: its replacement id is not its own id and resolves, its Lua file
 * loads, and for MapItemCount clear types its map item exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionMasterDataBundle : MasterDataDictionaryBundle<int, MissionMasterData>
{
	/// <summary>バンドルファイル名</summary>
	public const string fileName_ = "Mission";

	#region MasterDataBundle

	protected override void VALID_CHECK_IMPL(int index, MissionMasterData element)
	{
		// 置き換えミッションの自己参照
		ASSERT_CHECK_IS_TRUE(element.ReplaceMissionId != element.Id, element.ReplaceMissionId, " Loop detected ReplacedId");

		// 置き換えミッション存在
		ASSERT_CHECK(Load, element.ReplaceMissionId, "ReplaceMission", true);

		// クリア条件Luaファイル名
		ASSERT_CHECK(MapActionLua.DEBUG_LOAD_LUA, element.ClearLuaFileName, "Lua", true);

		// マップアイテム存在
		if (element.ClearType == MissionClearType.MapItemCount)
		{
			ASSERT_CHECK(MapItemMasterData.Load, element.ClearVariableIdInt, "ClearVariableIdStr MapItem Id", false);
		}
	}

	#endregion


	#region MasterDataDictionaryBundle

	protected override int KeySelector(MissionMasterData master)
	{
		return master.Id;
	}

	#endregion


	#region ユーティリティ

	/// <summary>
	/// Invalid ids return null without loading the bundle. A valid id that is absent from the table
	/// also gives null.
	/// </summary>
	public static
	MissionMasterData												Load(int id)
	{
		if(false == id.IsValidId())
		{
			return null;
		}

		MissionMasterData											data = MissionMasterDataBundle.Load().Table.GetValueOrDefault(id);
		return data;
	}


	public static
	MissionMasterDataBundle											Load()
	{
		return UniqueMasterData.LoadResource<MissionMasterDataBundle>(fileName_, ResourceLoader.DataFolder.Mission);
	}

	#endregion
}
