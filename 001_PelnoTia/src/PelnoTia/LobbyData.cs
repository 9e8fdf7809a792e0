namespace PelnoTia
{
	/// <summary>
	/// A lobby summary from the server's lobby statistics.
	/// </summary>
	public class LobbyData
	{
		public string Name;

		public LobbyKind Kind;

		public int PlayerCount;

		public int RoomCount;
	}
}
