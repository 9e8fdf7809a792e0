/*
 * Builds a stub list of viewable gachas from the gacha master data in resources and the roll
 * counts kept by DebugWebUserData. For each master, GET_NEXT_GACHA_ROLL picks the roll tables for
 * the next single roll and the next ten-shot roll. A gacha is listed only if at least one of those
 * table ids is valid.
 */
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;


/// <summary>
/// ガチャ一覧デバッグ
/// </summary>
public static class DebugWebGachaGetViewableGachaList
{
	[Conditional( DebugWeb.macroDebugWebEnable_ )]
	public static void GET_RESPONSE( ref Web.ResponseGachaGetViewableGachaList result )
	{
		if ( DebugWeb.ASSERT_WEB_CONNECT_ENABLE )
		{
			return;
		}

		GachaRollTableMasterDataBundle gachaRollTableBundle = GachaRollTableMasterDataBundle.Load();

		List<Web.ResponseGachaGetViewableGachaList.Gacha> gachaMasters = new List<Web.ResponseGachaGetViewableGachaList.Gacha>();

		foreach ( var gachaMaster in ResourceLoader.LoadAll<GachaMasterData>( "", ResourceLoader.DataFolder.Gacha ) )
		{
			Web.ResponseGachaGetViewableGachaList.Gacha gachaRtMaster = GET_NEXT_GACHA_ROLL( gachaRollTableBundle, gachaMaster );

			if ( UniqueMasterData.IsValidId( gachaRtMaster.gacha_10_roll_table_master_id ) || UniqueMasterData.IsValidId( gachaRtMaster.gacha_1_roll_table_master_id ) )
			{
				gachaMasters.Add( GET_NEXT_GACHA_ROLL( gachaRollTableBundle, gachaMaster ) );
			}
		}

		result = new Web.ResponseGachaGetViewableGachaList();
		result.viewable_gachas = gachaMasters.ToArray();
	}

	/// <summary>
	/// Conditional wrapper that exposes the private overload below through a ref result. The ref
	/// argument selects this overload, so calls made without ref reach the private one.
	/// </summary>
	[Conditional( DebugWeb.macroDebugWebEnable_ )]
	public static void GET_NEXT_GACHA_ROLL( GachaRollTableMasterDataBundle bundle, GachaMasterData master, ref Web.ResponseGachaGetViewableGachaList.Gacha res)
	{
		res = GET_NEXT_GACHA_ROLL(bundle, master);
	}
	/// <summary>
	/// Returns null for a null master. Otherwise it fills both roll kinds the same way: it asks
	/// DebugWebUserData for the next count, then passes that count with the master and the ten-shot
	/// flag to GetRollTable.
	/// </summary>
	private static Web.ResponseGachaGetViewableGachaList.Gacha GET_NEXT_GACHA_ROLL( GachaRollTableMasterDataBundle bundle, GachaMasterData master )
	{
		if ( master == null )
		{
			return null;
		}

		Web.ResponseGachaGetViewableGachaList.Gacha	data = new Web.ResponseGachaGetViewableGachaList.Gacha();
		data.id = master.id_ ;
		// 10連の出力
		data.gacha_10_opened_num			= DebugWebUserData.Data.Get10ShotGachaNextCount( master.id_ );
		data.gacha_10_roll_table_master_id	= NullEx.N( bundle.GetRollTable( master, true, data.gacha_10_opened_num ), x => x.Id );

		// １連の出力
		data.gacha_1_opened_num				= DebugWebUserData.Data.Get1ShotGachaNextCount( master.id_ );
		data.gacha_1_roll_table_master_id	= NullEx.N( bundle.GetRollTable( master, false, data.gacha_1_opened_num ), x => x.Id );
       
		return data;
	}
}
