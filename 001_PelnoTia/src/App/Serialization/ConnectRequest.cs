using System.Collections;
using PelnoTia;

namespace App.Serialization
{
	/// <summary>
	/// A room create or join request, handed from NormerelNetwork through MultiplayerPeer to
	/// MunClient. The one-letter members are the names MultiplayerPeer uses for the same fields.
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
		public bool cD;

		public ConnectRequest()
		{
		}

		public ConnectRequest(string roomName, RoomSettings roomSettings, LobbyInfo lobby)
		{
			RoomName = roomName;
			RoomSettings = roomSettings;
			Lobby = lobby;
		}

		public string cB
		{
			get { return RoomName; }
			set { RoomName = value; }
		}

		public LobbyInfo cC
		{
			get { return Lobby; }
			set { Lobby = value; }
		}

		public Hashtable cc
		{
			get { return PlayerParameters; }
			set { PlayerParameters = value; }
		}

		public bool cd
		{
			get { return CreateIfNotExists; }
			set { CreateIfNotExists = value; }
		}

		public static LobbyInfo FromLobby(LobbyInfo lobby)
		{
			return lobby;
		}
	}
}
