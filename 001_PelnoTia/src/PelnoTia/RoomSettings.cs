using System.Collections;

namespace PelnoTia
{
	/// <summary>
	/// Settings of a room to create. maxPlayers 0 means no limit. lobbyParameters names the
	/// roomParameters keys that lobby lists and random-join filters can see.
	/// </summary>
	public class RoomSettings
	{
		public byte maxPlayers;

		public bool isVisible = true;

		public bool isOpen = true;

		public Hashtable roomParameters = new Hashtable();

		public string[] lobbyParameters = new string[0];

		/// <summary>
		/// Whether a leaving player's networked objects are destroyed on the others.
		/// </summary>
		public bool cleanupCacheOnLeave = true;
	}
}
