namespace App.Serialization
{
	/// <summary>
	/// Connection status changes handed to MultiplayerPeer.HandleStatusChange. The failure codes
	/// equal the DisconnectCause of the same name, so one casts to the other.
	/// </summary>
	internal enum StatusCode : int
	{
		Connect = 1024,
		Disconnect = 1025,
		Exception = 1026,
		ExceptionOnReceive = 1039,
		TimeoutDisconnect = 1040,
		DisconnectByServer = 1041,
		LeavdRoom = 1042,
	}
}
