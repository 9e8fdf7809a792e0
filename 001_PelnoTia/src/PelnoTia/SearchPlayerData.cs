namespace PelnoTia
{
	/// <summary>
	/// One result of NormerelNetwork.SearchPlayers: whether the player is online and its room.
	/// </summary>
	public class SearchPlayerData
	{
		public string playerName;

		public bool connect;

		public string roomName;
	}
}
