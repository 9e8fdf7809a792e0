namespace PelnoTia
{
	/// <summary>
	/// Names a lobby: its name and kind. The default lobby has an empty name.
	/// </summary>
	public class LobbyInfo
	{
		public static readonly LobbyInfo Default = new LobbyInfo();

		public string Name;

		public LobbyKind Kind;

		public LobbyInfo()
		{
			Name = string.Empty;
			Kind = LobbyKind.Default;
		}

		public LobbyInfo(string name, LobbyKind kind)
		{
			Name = name;
			Kind = kind;
		}
	}
}
