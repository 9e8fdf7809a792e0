/*
 * Debug hooks for the friend-count request. GET_RESPONSE has no guard and replaces the response
 * with a new default one, while FORCE_ERROR returns at once because ASSERT_NOT_TL_DEBUG yields
 * true.
 */
using System.Diagnostics;
using UnityEngine;
using Web;

/// <summary>  サーバ通信系のデバッグ値  </summary>
public static class DebugWebFriendGetFriendCount
{
	[Conditional(DebugWeb.macroDebugWebEnable_)]
	public static void GET_RESPONSE( RequestFriendGetFriendCount request, ref ResponseFriendGetFriendCount response )
	{
		response = new ResponseFriendGetFriendCount();
	}
	
	[Conditional(DebugWeb.macroDebugWebEnable_)]
	public static void FORCE_ERROR( ref RequestFriendGetFriendCount request )
	{
		if ( DebugWeb.ASSERT_NOT_TL_DEBUG() )
		{
			return;
		}
	}
}
