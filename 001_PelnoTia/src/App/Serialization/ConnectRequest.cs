using System.Collections;
using PelnoTia;

namespace App.Serialization
{
	/// <summary>
	/// A room create or join request, handed from NormerelNetwork through MultiplayerPeer to
	/// MunClient.
	/// </summary>
	internal class ConnectRequest
	{
		public string RoomName;

		public RoomSettings RoomSettings;

		public LobbyInfo Lobby;

		public bool CreateIfNotExists;

		public Hashtable PlayerParameters;

		/// <summary>
		/// Set when the request goes to a self server.
		/// </summary>
		public bool ToSelfServer;

		public ConnectRequest()
		{
		}

		public ConnectRequest(string roomName, RoomSettings roomSettings, LobbyInfo lobby)
		{
			RoomName = roomName;
			RoomSettings = roomSettings;
			Lobby = lobby;
		}

		public static LobbyInfo FromLobby(LobbyInfo lobby)
		{
			return lobby;
		}
	}
}
