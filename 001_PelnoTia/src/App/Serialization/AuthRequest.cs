using System.Collections;
using PelnoTia;
using PelnoTia.Definitions;

namespace App.Serialization
{
	/// <summary>
	/// A random join request with its matchmaking filters.
	/// </summary>
	internal class AuthRequest
	{
		public Hashtable ExpectedParameters;

		public byte ExpectedMaxPlayers;

		public MatchmakingMode MatchingType;

		public LobbyInfo Lobby;

		public string LobbyFilter;
	}
}
