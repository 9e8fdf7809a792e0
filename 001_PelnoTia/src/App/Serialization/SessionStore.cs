namespace App.Serialization
{
	/// <summary>
	/// The client name sent in the master check.
	/// </summary>
	internal static class SessionStore
	{
		private static string clientName = string.Empty;

		public static void SetClientName(string name)
		{
			clientName = name;
		}

		public static string GetClientName()
		{
			return clientName;
		}
	}
}
