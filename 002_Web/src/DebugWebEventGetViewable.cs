/*
 * Builds a stub event-visibility response from local event master data, but only when
 * ASSERT_WEB_CONNECT_ENABLE is false.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Web;

public static class DebugWebEventGetViewable
{
	[Conditional( DebugWeb.macroDebugWebEnable_ )]
	public static void GET_RESPONSE( RequestEventGetViewable request, ref ResponseEventGetViewable response )
	{
		if ( DebugWeb.ASSERT_WEB_CONNECT_ENABLE )
		{
			return;
		}

		response = new ResponseEventGetViewable();
		
		var now = DateTime.Now;
		var ids = new List<int>();
		foreach ( var eventMaster in NullEx.N( MenuResidentData.EventMaster, x => x.Values ).SelfOrEmpty() )
		{
			// Both bounds are inclusive against DateTime.Now. An event inside its window is stored
			// as in_schedule_event_master_id, with a later match overwriting an earlier one; every
			// other event goes into active_event_master_ids.
			if ( now.CompareTo( eventMaster.startDate_.DateTime ) >= 0 &&
			     now.CompareTo( eventMaster.endDate_.DateTime ) <= 0 )
			{
				response.in_schedule_event_master_id = eventMaster.id_;
			}
			else
			{
				ids.Add( eventMaster.id_ );
			}
		}

		response.active_event_master_ids = ids.ToArray();
	}
	
	
}
