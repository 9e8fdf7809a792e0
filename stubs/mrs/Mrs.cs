// Stand-in for the mrs transport's entry points: client connections over TCP on loopback, pumped by mrs_update on the caller's thread.
using System.Collections.Generic;

public class Mrs
{
    public enum MrsConnectionType
    {
        NONE,
        TCP,
        UDP,
    }

    private static readonly List<MrsConnection> connections_ = new List<MrsConnection>();

    /// <summary>Opens a client connection (UDP also travels over TCP here); null when the address can't be used.</summary>
    public static MrsConnection mrs_connect(MrsConnectionType type, string address, ushort port)
    {
        if (type == MrsConnectionType.NONE)
        {
            return null;
        }
        MrsConnection connection = MrsConnection.Connect(address, port);
        if (connection != null)
        {
            connections_.Add(connection);
        }
        return connection;
    }

    /// <summary>Completes connects and dispatches every received message of every open client connection.</summary>
    public static void mrs_update()
    {
        foreach (MrsConnection connection in connections_.ToArray())
        {
            connection.Update();
        }
        connections_.RemoveAll(connection => connection.IsClosed);
    }
}
