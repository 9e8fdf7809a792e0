/*
 * Forced-error hook for the add-likability request; its calls exist only in builds defining the
 * symbol in macroWebConnectEnableAndTlDebug_, and it returns at once because ASSERT_NOT_TL_DEBUG
 * yields true.
 */
using UnityEngine;
using System.Diagnostics;
using Web;
using Debug = UnityEngine.Debug;


public class DebugWebQuestAddLikability
{
	[Conditional( DebugWeb.macroWebConnectEnableAndTlDebug_ )]
	public static void FORCE_ERROR( ref RequestQuestAddLikability request )
	{
		if ( DebugWeb.ASSERT_NOT_TL_DEBUG() )
		{
			return;
		}

		var ecode = Rescode.Code.QuestAddLikabilityIlligalKeyCode;
		switch ( ecode )
		{
			case Rescode.Code.QuestAddLikabilityIlligalKeyCode:
				break;
			case Rescode.Code.QuestAddLikabilityInPlayQuestNotExists:
				break;
		}
	}
}
