using System.Collections;
using App.Serialization;

namespace PelnoTia
{
	/// <summary>
	/// The room the local player is in. SetParametersField applies a parameter update: byte keys
	/// 255 max players, 254 visible, 253 open, 250 lobby-listed keys, 249 clean-up on leave, 248
	/// host id; string keys are custom parameters, a null value removing one.
	/// </summary>
	public class Room
	{
		public string name;

		public int maxPlayers;

		public bool visible;

		public bool open;

		public int hostId;

		public bool autoCleanUp;

		/// <summary>
		/// Always false: the stand-in room server leaves the host to the clients.
		/// </summary>
		public bool serverSideHost;

		public bool isLocalClientInside;

		public string[] parametersListedInLobby;

		public Hashtable customParameters = new Hashtable();

		public Room(string roomName, RoomSettings settings)
		{
			name = roomName;
			if (settings == null)
			{
				settings = new RoomSettings();
			}
			maxPlayers = settings.maxPlayers;
			visible = settings.isVisible;
			open = settings.isOpen;
			autoCleanUp = settings.cleanupCacheOnLeave;
			parametersListedInLobby = settings.lobbyParameters ?? new string[0];
			if (settings.roomParameters != null)
			{
				SetParametersField(settings.roomParameters);
			}
		}

		public int playerCount
		{
			get { return NetworkCore.Peer == null ? 0 : NetworkCore.Peer.PlayerList.Length; }
		}

		public void SetParametersField(Hashtable parameters)
		{
			foreach (DictionaryEntry pair in parameters)
			{
				if (pair.Key is string)
				{
					if (pair.Value == null)
					{
						customParameters.Remove(pair.Key);
					}
					else
					{
						customParameters[pair.Key] = pair.Value;
					}
					continue;
				}
				if (!(pair.Key is byte))
				{
					continue;
				}
				switch ((byte)pair.Key)
				{
					case 255: maxPlayers = (byte)pair.Value; break;
					case 254: visible = (bool)pair.Value; break;
					case 253: open = (bool)pair.Value; break;
					case 250: parametersListedInLobby = (string[])pair.Value; break;
					case 249: autoCleanUp = (bool)pair.Value; break;
					case 248: hostId = (int)pair.Value; break;
				}
			}
		}
	}
}
