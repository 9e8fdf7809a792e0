using System.Collections;
using PelnoTia;

namespace App.Serialization
{
	/// <summary>
	/// Operations MultiplayerPeer, NetworkCore and NormerelNetwork send through the peer; MunClient
	/// implements them over IServerClock.
	/// </summary>
	internal interface IOperationSender
	{
		bool OpSetPlayerParameters(int playerId, Hashtable parameters, bool reliable, bool sequence, Hashtable expectedValues, bool webForward);

		bool JoinLobby(LobbyInfo lobby);

		bool LeaveLobby();

		bool LeaveRoom();

		bool SendStream();

		bool SendEvent(byte eventCode, object eventData, bool reliable, SendOptions options);

		/// <summary>
		/// Raises an event: {244 code, 245 data, 254 sender} to options.TargetIds, or else to
		/// options.TargetGroup (others by default).
		/// </summary>
		bool OpRaiseEvent(byte eventCode, object eventData, bool reliable, SendOptions options);

		bool SetRoomProperties(Hashtable properties, Hashtable expectedProperties, bool webForward);

		void SendRpcWithArgs(bool isBuffered, bool reliable, bool sequence, NormerelTargets target, int[] targetPlayers, byte methodNum, params object[] parameters);

		void SendTargetedRpc(bool isBuffered, bool reliable, bool sequence, int senderId, int targetId, byte methodNum, params object[] parameters);

		void SendHashtableRpc(bool isBuffered, bool reliable, bool sequence, int senderId, NormerelTargets target, int[] targetPlayers, Hashtable streams);

		/// <summary>
		/// Sends one player's parameters to one other player.
		/// </summary>
		bool SendPlayerParametersTo(int playerId, int targetId, Hashtable parameters, bool reliable, bool sequence, Hashtable expectedValues, bool webForward);
	}
}
