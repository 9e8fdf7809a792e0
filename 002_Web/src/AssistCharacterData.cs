/*
 * Holds a support character for battle. Load fetches its master by id and returns null when none
 * exists; the protected constructor turns the master's ActionIds into AssistCommandData.
 */
using System.Linq;

/// <summary>バトルのおてつだい情報を保持するクラス</summary>
public class AssistCharacterData
{
	/// <summary>おてつだいのマスターデータのインスタンス</summary>
	public AssistCharacterMasterData MasterData { get; private set; }

	/// <summary>自キャラの行動リスト</summary>
	public AssistCommandData[] Actions { get; private set; }

	/// <summary>Load関数で生成するためprotectedにしておく</summary>
	protected AssistCharacterData( AssistCharacterMasterData master )
	{
		MasterData = master;
		// Builds one action per id, in the master's order.
		Actions		= MasterData.ActionIds.Select( AssistCommandData.Load ).ToArray();
	}

	public static AssistCharacterData Load( int id )
	{
		var master	= AssistCharacterMasterData.Load( id );
		if( master == null )
		{
			return null;
		}

		return new AssistCharacterData( master );
	}
}
