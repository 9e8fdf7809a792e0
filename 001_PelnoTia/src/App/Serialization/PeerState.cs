namespace App.Serialization
{
	/// <summary>
	/// The detailed client state kept by MultiplayerPeer. PeerCreated, the default, means not
	/// connected.
	/// </summary>
	public enum PeerState
	{
		PeerCreated,
		Disconnected,
		Disconnecting,
		ConnectingToNameServer,
		ConnectingToMasterserver,
		ConnectingToTestServer,
		ConnectingToSelfServer,
		ConnectingToGameserver,
		ConnectedToTestServer,
		ConnectedToSelfServer,
		ConnectedToMaster,
		Authenticating,
		Authenticated,
		Joining,
		Joined,
		LeavingRoom,
		LeavedRoom,
	}
}
