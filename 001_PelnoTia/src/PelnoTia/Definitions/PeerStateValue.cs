namespace PelnoTia.Definitions
{
/// <summary>
/// Connection state of the peer.
/// </summary>
public enum PeerStateValue : byte
{
    /// <summary>
    /// Values skip 2 and jump to 10, so they cannot be used as consecutive indices.
    /// </summary>
    Disconnected = 0,

    Connecting = 1,

    Connected = 3,

    Disconnecting = 4,

    InitializingApplication = 10
}
}
