/*
 * Forced-error hook for the candidate-points request; its calls exist only in builds defining the
 * symbol in macroWebConnectEnableAndTlDebug_, and it returns immediately since ASSERT_NOT_TL_DEBUG
 * yields true.
 */
using UnityEngine;
using System.Diagnostics;

public class DebugWebQuestCandidatePoints
{
	[Conditional( DebugWeb.macroWebConnectEnableAndTlDebug_ )]
	public static void FORCE_ERROR( ref Web.RequestQuestCandidatePoints request )
	{
		if ( DebugWeb.ASSERT_NOT_TL_DEBUG() )
		{
			return;
		}

		Web.Rescode.Code code = Web.Rescode.Code.EventMasterDataInvalid;

		switch ( code )
		{
			case Web.Rescode.Code.QuestCandidatePoints_QuestIdNotMatched:
				break;
			case Web.Rescode.Code.QuestCandidatePoints_ActionKeyCodeNotMatched:
				break;
		}
	}
}
