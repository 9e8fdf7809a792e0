// Stand-in room server: one client connection, as a proxy/master session or as a room session.
using mun.STREAM;

public class ServerClient
{
    internal MrsConnection Connection;
    /// <summary>Proxy session uid, handed out by the proxy check.</summary>
    internal ulong ProxyUid;
    /// <summary>Master session uid, handed out by the master check.</summary>
    internal uint MasterUid;
    internal string Name = string.Empty;
    /// <summary>The joined lobby; null when in none.</summary>
    internal string LobbyName;
    internal byte LobbyKind;
    /// <summary>The room that the master answered with, waiting for the room login.</summary>
    internal ServerRoom PendingRoom;
    /// <summary>For a room session: the proxy session it logged in for.</summary>
    internal ServerClient Owner;
    /// <summary>For a proxy session: its room session once logged in.</summary>
    internal ServerClient RoomSession;
    internal ServerRoom Room;
    internal int PlayerId;

    internal PlayerInfo ToPlayerInfo()
    {
        PlayerInfo info = new PlayerInfo();
        info.id = PlayerId;
        info.name = new Text(Name);
        return info;
    }
}
