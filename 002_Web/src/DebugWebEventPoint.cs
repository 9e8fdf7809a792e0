/*
 * Builds a stub event-point reward from the given point count and bonus coefficient when
 * ASSERT_WEB_CONNECT_ENABLE is false; otherwise response is left as passed.
 */
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

/// <summary>
/// イベントポイントデバッグ
/// </summary>
public static class DebugWebEventPoint
{
	[Conditional( DebugWeb.macroDebugWebEnable_ )]
	public static void GET_RESPONSE( int point, float bonusCofficient, ref Web.ResponseQuestEventPoint response )
	{
		if ( DebugWeb.ASSERT_WEB_CONNECT_ENABLE )
		{
			return;
		}

		var eventPoint = new Web.Reward.EventPoint();
		eventPoint.got_event_point = point;
		eventPoint.special_effect_coefficient = bonusCofficient;

		response = new Web.ResponseQuestEventPoint();
		response.event_point = eventPoint;
	}
}
