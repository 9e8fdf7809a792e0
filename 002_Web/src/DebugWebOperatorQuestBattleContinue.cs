/*
 * Replaces the battle-continue response with a new default one, with no guard, in builds that
 * define the symbol held by macroDebugWebEnable_.
 */
using System.Diagnostics;
using UnityEngine;
using Web;

/// <summary>
/// バトル結果からのコンティニュー通信のデバック値
/// </summary>
public static class DebugWebOperatorQuestBattleContinue
{
	[Conditional(DebugWeb.macroDebugWebEnable_)]
	public static void GET_RESPONSE( RequestQuestBattleContinue request, ref ResponseQuestBattleContinue ret )
	{
		ret = new ResponseQuestBattleContinue();
	}
}
