using System.Collections;

namespace PelnoTia
{
	/// <summary>
	/// A room as listed in the lobby. Built from a room list entry: byte keys 255 max players,
	/// 254 visible, 253 open, 252 player count, 248 host id, 251 removed from the list; string
	/// keys are the room's lobby-listed parameters.
	/// </summary>
	public class RoomData
	{
		public string name;

		public int playerCount;

		public byte maxPlayers;

		public bool isVisible = true;

		public bool isOpen = true;

		public int hostId;

		public bool removedFromList;

		public Hashtable customParameters = new Hashtable();

		public RoomData(string roomName, Hashtable entry)
		{
			name = roomName;
			foreach (DictionaryEntry pair in entry)
			{
				if (pair.Key is string)
				{
					customParameters[pair.Key] = pair.Value;
					continue;
				}
				if (!(pair.Key is byte))
				{
					continue;
				}
				switch ((byte)pair.Key)
				{
					case 255: maxPlayers = (byte)pair.Value; break;
					case 254: isVisible = (bool)pair.Value; break;
					case 253: isOpen = (bool)pair.Value; break;
					case 252: playerCount = (int)pair.Value; break;
					case 248: hostId = (int)pair.Value; break;
					case 251: removedFromList = (bool)pair.Value; break;
				}
			}
		}
	}
}
