/*
 * Returns a stub helper list with a single entry, holding fixed player info and a randomly chosen
 * master entry at one below its maxLimitLevel_; it is built only when ASSERT_WEB_CONNECT_ENABLE is
 * false.
 */
using System.Diagnostics;
using UnityEngine;
using Web;

public static class DebugWebHelperSelect
{
	[Conditional(DebugWeb.macroDebugWebEnable_)]
	public static void GET_RESPONSE(ref ResponseHelperSelect response)
	{
		if (DebugWeb.ASSERT_WEB_CONNECT_ENABLE)
		{
			return;
		}

		var helper = new ResponseHelperSelect.HelperInfo();
		helper.player_info = new Player(){player_nickname = "Hoge", player_rank = 10, player_unique_id = 1001};

		var allYaorozuMaster = YaorozuMasterData.LoadAll().RandomOrDefault();		//	ヘルパーはマスターに登録されているものを表示する
		helper.yaorozu_info = new Yaorozu(){id = allYaorozuMaster.character_.id_, level = (allYaorozuMaster.maxLimitLevel_ - 1)};		//	レベルは開花状態にはしておく
		response = new ResponseHelperSelect(){helper_info = new []{helper}};
	}
}
