/*
 * Builds a stub gacha-open response when ASSERT_WEB_CONNECT_ENABLE is false. It looks up the
 * requested gacha and roll table, fills rewards according to the gacha's staging id, and records
 * the roll through DebugWebUserData.AddGachaShotCount.
 */
using System.Diagnostics;

public static class DebugWebGachaOpen
{
	[Conditional( DebugWeb.macroDebugWebEnable_ )]
	public static void GET_RESPONSE( Web.RequestGachaOpen request, MenuGachaData.GachaInfo gachaInfo, ref Web.ResponseGachaOpen response )
	{
		if ( DebugWeb.ASSERT_WEB_CONNECT_ENABLE )
		{
			return;
		}

		response = new Web.ResponseGachaOpen(){rewards = new Web.Reward()};

		int[] YaorozuIds =
		{
			20002,
			20005,
			20008,
			20009,
			20010,
			20014,
			20015,
			40001,
			40002,
			40003,
			40004,
			40005,
			40006,
			40007,
			40008,
			40009,
			40010,
			50006,
			50007,
			50008,
			50009,
			50010,
			50016,
			50026,
			50027,
			50028,
			50029,
			50030,
			60001,
			60002,
			60003,
			60004,
			60005,
			60006,
			60007,
		};

		var gachaMaster = GachaMasterData.Load( request.gacha_id );
		var bundle = GachaRollTableMasterDataBundle.Load();
		var gachaRollTable = bundle.GetRollTable( request.gacha_roll_table_master_id );

		switch ( gachaMaster.stagingId_ )
		{
			// The enum's default value gets DischargeNum random ids from the list as common
			// discharges, plus one bonus and one random bonus, so DischargeNum 10 yields 12
			// entries. Any other staging id gets materials instead.
			case default( MenuGachaData.Performance ):
			for ( int ii = 0; ii < gachaRollTable.DischargeNum; ++ii )
			{
				ADD_YAOROZU( response.rewards, YaorozuIds.GetRandom(), Web.Reward.How.CommonDischarge );
			}

			ADD_YAOROZU(response.rewards, YaorozuIds.GetRandom(), Web.Reward.How.BonusDischarge);
			ADD_YAOROZU(response.rewards, YaorozuIds.GetRandom(), Web.Reward.How.RandomBonusDischarge);
			break;
			default:
			for ( int ii = 0; ii < gachaRollTable.DischargeNum; ++ii )
			{
				// Item ids cycle through four values starting at 10000, e.g. ii = 5 gives 10001,
				// each with 100 units.
				response.rewards.materials.Add( new Web.Reward.Material(){item_id = 10000 + ii % 4, item_num = 100} );
			}
			break;
		}

		DebugWebUserData.Data.AddGachaShotCount( gachaRollTable );

		// 次回10連のデータの設定
		Web.ResponseGachaGetViewableGachaList.Gacha nextGachaRollTablesData = null;	//	ガチャ設定がなくても普通に抜ける
		if ( nextGachaRollTablesData != null )
		{
			if ( gachaRollTable.Flag10 )
			{
				response.next_time_gacha_roll_table_master_id = nextGachaRollTablesData.gacha_10_roll_table_master_id;
				response.opened_num                           = nextGachaRollTablesData.gacha_10_opened_num;
			}
			else
			{
				response.next_time_gacha_roll_table_master_id = nextGachaRollTablesData.gacha_1_roll_table_master_id;
				response.opened_num                           = nextGachaRollTablesData.gacha_1_opened_num;
			}
			response.next_time_openable                   = UniqueMasterData.IsValidId( response.next_time_gacha_roll_table_master_id );
		}

		
	}

	private static void ADD_YAOROZU( Web.Reward rewards, int yaorozuId, Web.Reward.How how )
	{
		// An id counts as new only if it is neither earlier in this reward list nor already owned,
		// so a duplicate draw within one roll is new at most once. New entries report stock 0 and
		// others report 1.
		var isNew = !rewards.yaorozus.Exists( resData => resData.MasterID == yaorozuId ) &&
			!LoadUserData.User.YaorozuList.Exists(yaorozuId);
		rewards.yaorozus.Add( new Web.Reward.Yaorozu() { how = how.ToString(), id = yaorozuId, is_new = isNew, yaorozu_stock_num = isNew ? 0 : 1 } );
	}
}
