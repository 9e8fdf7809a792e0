using PelnoTia;

namespace App.Serialization
{
	/// <summary>
	/// The peer component that NetworkCore drives; MultiplayerPeer.CreatePeer adds it to a
	/// hidden GameObject.
	/// </summary>
	internal class NetworkingPeer : MultiplayerPeer
	{
		/// <summary>
		/// Set once a peer has been built, so CreatePeer keeps an existing one.
		/// </summary>
		internal static bool m_IsCreated;

		private NormerelLogLevel logLevel;

		public NetworkingPeer() : base(string.Empty)
		{
			Views = new ViewRegistry(this);
			InitData = new InitDataStore();
			ResetState();
			m_IsCreated = true;
		}

		/// <summary>
		/// The connection outlives level loads.
		/// </summary>
		private void Awake()
		{
			DontDestroyOnLoad(gameObject);
		}

		public void SetOutputLogLevel(NormerelLogLevel level)
		{
			logLevel = level;
		}
	}
}
