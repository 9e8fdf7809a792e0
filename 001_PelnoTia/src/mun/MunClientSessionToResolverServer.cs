/*
 * Keeps at most one resolver connection in a static field and turns its reply into a call on the
 * network peer. Connect closes any earlier session, opens a new one and wires the callbacks. Once
 * the link is up, OnConnect asks for the address that matches the connection type, and OnRead
 * passes the TCP or UDP address result to the peer. Replies with any other funcId, or whose body
 * fails to unpack, are dropped without notice.
 */
using App.Serialization;
using mun.STREAM;

namespace mun
{
    /// <summary>
    /// The resolver session: once connected it asks for the proxy address of the connection
    /// type (4 for TCP, 6 for UDP) and hands the answer to the peer, which closes this session.
    /// </summary>
    internal static class MunClientSessionToResolverServer
    {
        /// <summary>
        /// Shared by Connect and Disconnect. It is null when no session is open.
        /// </summary>
        private static MrsConnection connection;

        public static bool Connect(Mrs.MrsConnectionType type, string address, ushort port)
        {
            // Closing the previous session first means a second Connect never leaves two resolver
            // connections behind this field.
            Disconnect();
            connection = Mrs.mrs_connect(type, address, port);
            if (connection == null)
            {
                return false;
            }
            // The callbacks capture this local rather than the field, so OnConnect sends on the
            // connection it was attached to even after the field is cleared or replaced.
            MrsConnection opened = connection;
            opened.OnConnect = () =>
            {
                // UDP asks for the UDP address and any other type asks for the TCP one. The
                // request carries no body.
                int funcId = type == Mrs.MrsConnectionType.UDP
                    ? (int)RESOLVER_FUNCID.RESOLVER_FUNCID_RESOLVER_RESOLVEUDPADDRESS
                    : (int)RESOLVER_FUNCID.RESOLVER_FUNCID_RESOLVER_RESOLVETCPADDRESS;
                opened.Send(funcId, null);
            };
            opened.OnRead = OnRead;
            // Every disconnect reported by this connection reaches the peer as ExceptionOnConnect.
            opened.OnDisconnect = () => ((IServerClock)NetworkCore.Peer).OnConnectionFailed(PelnoTia.DisconnectCause.ExceptionOnConnect);
            return true;
        }

        public static void Disconnect()
        {
            if (connection != null)
            {
                connection.Close();
                connection = null;
            }
        }

        /// <summary>
        /// The funcId is cast to RESOLVER_FUNCID to pick the response type. The peer is called only
        /// when Unpack returns true.
        /// </summary>
        private static void OnRead(int funcId, mrs.Buffer buffer)
        {
            IServerClock peer = NetworkCore.Peer;
            switch ((RESOLVER_FUNCID)funcId)
            {
                case RESOLVER_FUNCID.RESOLVER_FUNCID_RESOLVER_RESOLVETCPADDRESSRESULT:
                    {
                        ResolverResolveTcpAddressResponse response = new ResolverResolveTcpAddressResponse();
                        if (response.Unpack(ref buffer))
                        {
                            peer.OnResolvedTcpAddress(ref response);
                        }
                        break;
                    }
                case RESOLVER_FUNCID.RESOLVER_FUNCID_RESOLVER_RESOLVEUDPADDRESSRESULT:
                    {
                        ResolverResolveUdpAddressResponse response = new ResolverResolveUdpAddressResponse();
                        if (response.Unpack(ref buffer))
                        {
                            peer.OnResolvedUdpAddress(ref response);
                        }
                        break;
                    }
            }
        }
    }
}
