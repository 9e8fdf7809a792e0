/*
 * Forced-error hook for the battle-continue request; its calls exist only in builds defining the
 * symbol in macroWebConnectEnableAndTlDebug_, and it returns at once because ASSERT_NOT_TL_DEBUG
 * yields true.
 */
using UnityEngine;
using System.Diagnostics;
using Web;

public class DebugWebQuestBattleContinue
{
	[Conditional( DebugWeb.macroWebConnectEnableAndTlDebug_ )]
	public static void FORCE_ERROR( ref RequestQuestBattleContinue request )
	{
		if ( DebugWeb.ASSERT_NOT_TL_DEBUG() )
		{
			return;
		}

		Rescode.Code code = Rescode.Code.EventMasterDataInvalid;

		switch ( code )
		{
			case Rescode.Code.QuestBattleContinue_QuestIdNotMatched:
				break;
			case Rescode.Code.QuestBattleContinue_ActionKeyCodeNotMatched:
				break;
		}
	}
}
