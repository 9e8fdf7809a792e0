// Stand-in for the mrs transport's server side: accepts TCP connections on 127.0.0.1 only, without blocking.
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

public class MrsListener
{
    private readonly Socket socket_;

    public MrsListener(ushort port)
    {
        socket_ = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        socket_.Bind(new IPEndPoint(IPAddress.Loopback, port));
        socket_.Listen(64);
    }

    public ushort Port
    {
        get { return (ushort)((IPEndPoint)socket_.LocalEndPoint).Port; }
    }

    /// <summary>The connections that arrived since the last call.</summary>
    public List<MrsConnection> Accept()
    {
        List<MrsConnection> accepted = new List<MrsConnection>();
        while (socket_.Poll(0, SelectMode.SelectRead))
        {
            accepted.Add(new MrsConnection(socket_.Accept()));
        }
        return accepted;
    }

    public void Close()
    {
        socket_.Close();
    }
}
