/*
 * Pairs an aragami command master record with the status of the character that uses it, passing
 * CommandType.Aragami and false to CommandData. The targeting option, action order and both wait
 * flags are read from the master on each access.
 */
using UnityEngine;

public class AragamiCommandData : CommandData
{
	private AragamiCommandMasterData	aragamiMaster_;

	public int TargetTypeOption { get { return aragamiMaster_.TargetTypeOption; } }
	public int ActionOrder { get { return aragamiMaster_.ActionOrder; } }
	public bool WaitToPreAction { get { return aragamiMaster_.IsWaitToPreAction; } }
	public bool WaitToNextAction { get { return aragamiMaster_.IsWaitToNextAction; } }

	public AragamiCommandData( AragamiCommandMasterData master, ICommandUserStatus userStatus ) :
		base( master, userStatus, CommandProperty.CommandType.Aragami, false )
	{
		aragamiMaster_	= master;
	}

	/// <summary>
	/// Wraps the character in a CommandCharaStatus, then hands off to the status overload, which
	/// loads the master by id.
	/// </summary>
	public static AragamiCommandData LoadAragami( string id, ACharacterData user )
	{
		return LoadAragami( id, new CommandCharaStatus( user ) );
	}

	public static AragamiCommandData LoadAragami( string id, ICommandUserStatus userStatus )
	{
		return new AragamiCommandData( AragamiCommandMasterData.LoadAragami( id ), userStatus );
	}
}
