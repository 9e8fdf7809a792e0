/*
 * Holds the one room-server connection in static state and carries traffic both ways between it
 * and the network peer. Connect closes any earlier session, opens a new one and wires the
 * callbacks, so the peer's SendRoomLogin runs once the link reports itself connected. The
 * Send_Room_* helpers each pack a request into a fresh buffer and hand it to the private Send.
 * OnRead unpacks each known funcId into its own type and calls the matching peer handler. The
 * trustedDisconnect flag decides whether a drop reaches the peer as a failure; Connect clears it
 * and PrepareTrustedDisconnect sets it.
 */
using App.Serialization;
using mun.STREAM;

namespace mun
{
    /// <summary>
    /// The room session: the room login goes out once connected, RPCs and host changes go out,
    /// and the room's answers and pushes reach the peer's handlers. A drop reports
    /// DisconnectByServer unless PrepareTrustedDisconnect announced it.
    /// </summary>
    internal static class MunClientSessionToRoomServer
    {
        /// <summary>
        /// Null between sessions. Send checks it, so requests made with no open session are
        /// skipped.
        /// </summary>
        private static MrsConnection connection;

        /// <summary>
        /// Connect resets this flag, so a leave announced for one session does not mute failures on
        /// the next.
        /// </summary>
        private static bool trustedDisconnect;

        public static bool Connect(Mrs.MrsConnectionType type, string address, ushort port)
        {
            // Closes any earlier room session first, so at most one is held in the field.
            Disconnect();
            connection = Mrs.mrs_connect(type, address, port);
            if (connection == null)
            {
                return false;
            }
            // The flag is reset only after mrs_connect returns a connection. When the connect
            // fails, the flag keeps its old value.
            trustedDisconnect = false;
            // The login is left to the peer and runs only from OnConnect, so it goes out after the
            // link is up.
            connection.OnConnect = () => ((IServerClock)NetworkCore.Peer).SendRoomLogin();
            connection.OnRead = OnRead;
            connection.OnDisconnect = OnDisconnect;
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
        /// The next close of this session by the server is expected (a room leave), not a failure.
        /// </summary>
        public static void PrepareTrustedDisconnect()
        {
            trustedDisconnect = true;
        }

        private static void OnDisconnect()
        {
            // The field is cleared before the peer is told, so any Send made while the peer
            // handles the failure is skipped instead of going to the dropped connection.
            connection = null;
            // With the flag set, a drop reports nothing. The flag stays set until the next
            // Connect.
            if (!trustedDisconnect)
            {
                ((IServerClock)NetworkCore.Peer).OnConnectionFailed(PelnoTia.DisconnectCause.DisconnectByServer);
            }
        }

        /// <summary>
        /// Packs the request and sends it under funcId. Reliability and ordering need no flags:
        /// the TCP stream delivers everything in order.
        /// </summary>
        private static void Send(ROOM_FUNCID funcId, mrs.Buffer buffer)
        {
            // With no open session, the request is dropped without error.
            if (connection != null)
            {
                connection.Send((int)funcId, buffer);
            }
        }

        /// <summary>
        /// Packs into a new empty buffer and sends only if Pack succeeds. A failed Pack sends
        /// nothing and reports nothing to the caller.
        /// </summary>
        public static void Send_Room_LoginPlayer(bool reliable, bool sequence, ref RoomLoginPlayerRequest request)
        {
            mrs.Buffer buffer = new mrs.Buffer(0);
            if (request.Pack(ref buffer))
            {
                Send(ROOM_FUNCID.ROOM_FUNCID_ROOM_LOGINPLAYER, buffer);
            }
        }

        /// <summary>
        /// Same pack-then-send pattern as the login, under ROOM_FUNCID_ROOM_RPC.
        /// </summary>
        public static void Send_Room_RPC(bool reliable, bool sequence, ref RoomRPCRequest request)
        {
            mrs.Buffer buffer = new mrs.Buffer(0);
            if (request.Pack(ref buffer))
            {
                Send(ROOM_FUNCID.ROOM_FUNCID_ROOM_RPC, buffer);
            }
        }

        /// <summary>
        /// Same pattern, sent under ROOM_FUNCID_ROOM_RPC_BUFFER.
        /// </summary>
        public static void Send_Room_RPCBuffer(bool reliable, bool sequence, ref RoomRPCBufferRequest request)
        {
            mrs.Buffer buffer = new mrs.Buffer(0);
            if (request.Pack(ref buffer))
            {
                Send(ROOM_FUNCID.ROOM_FUNCID_ROOM_RPC_BUFFER, buffer);
            }
        }

        /// <summary>
        /// Same pattern, sent under ROOM_FUNCID_ROOM_UPDATEHOSTID.
        /// </summary>
        public static void Send_Room_UpdateHostId(bool reliable, bool sequence, ref RoomUpdateHostIdRequest request)
        {
            mrs.Buffer buffer = new mrs.Buffer(0);
            if (request.Pack(ref buffer))
            {
                Send(ROOM_FUNCID.ROOM_FUNCID_ROOM_UPDATEHOSTID, buffer);
            }
        }

        /// <summary>
        /// Runs once for each incoming message. The funcId picks the type, Unpack reads it from the
        /// buffer, and only a successful unpack reaches the peer. Unknown funcIds and failed
        /// unpacks are dropped.
        /// </summary>
        private static void OnRead(int funcId, mrs.Buffer buffer)
        {
            IServerClock peer = NetworkCore.Peer;
            switch ((ROOM_FUNCID)funcId)
            {
                // Answer to the room login sent from OnConnect.
                case ROOM_FUNCID.ROOM_FUNCID_ROOM_LOGINPLAYERRESULT:
                    {
                        RoomLoginPlayerResponse response = new RoomLoginPlayerResponse();
                        if (response.Unpack(ref buffer))
                        {
                            peer.OnRoomLoginResponse(ref response);
                        }
                        break;
                    }
                case ROOM_FUNCID.ROOM_FUNCID_ROOM_JOINEDPLAYERRESULT:
                    {
                        RoomJoinedPlayerResponse response = new RoomJoinedPlayerResponse();
                        if (response.Unpack(ref buffer))
                        {
                            peer.OnPlayerJoinedRoom(ref response);
                        }
                        break;
                    }
                case ROOM_FUNCID.ROOM_FUNCID_ROOM_LEFTPLAYERRESULT:
                    {
                        RoomLeftPlayerResponse response = new RoomLeftPlayerResponse();
                        if (response.Unpack(ref buffer))
                        {
                            peer.OnPlayerLeftRoom(ref response);
                        }
                        break;
                    }
                case ROOM_FUNCID.ROOM_FUNCID_ROOM_UPDATEHOSTIDRESULT:
                    {
                        RoomUpdateHostIdResponse response = new RoomUpdateHostIdResponse();
                        if (response.Unpack(ref buffer))
                        {
                            peer.OnHostIdUpdated(ref response);
                        }
                        break;
                    }
                case ROOM_FUNCID.ROOM_FUNCID_ROOM_RPCRESULT:
                    {
                        RoomRPCResponse response = new RoomRPCResponse();
                        if (response.Unpack(ref buffer))
                        {
                            peer.OnRoomRpcResponse(ref response);
                        }
                        break;
                    }
                case ROOM_FUNCID.ROOM_FUNCID_ROOM_RPC_BUFFERRESULT:
                    {
                        RoomRPCBufferResponse response = new RoomRPCBufferResponse();
                        if (response.Unpack(ref buffer))
                        {
                            peer.OnRoomRpcBufferResponse(ref response);
                        }
                        break;
                    }
                // The server itself starts these three messages. They unpack into *Request types
                // even though they arrive as reads.
                case ROOM_FUNCID.ROOM_FUNCID_SERVERSVC_INSTANTIATE:
                    {
                        RoomServerSVC_InstantiateSceneObjectRequest response = new RoomServerSVC_InstantiateSceneObjectRequest();
                        if (response.Unpack(ref buffer))
                        {
                            peer.OnInstantiateSceneObject(ref response);
                        }
                        break;
                    }
                case ROOM_FUNCID.ROOM_FUNCID_SERVERSVC_DESTROY:
                    {
                        RoomServerSVC_DestroySceneObjectRequest response = new RoomServerSVC_DestroySceneObjectRequest();
                        if (response.Unpack(ref buffer))
                        {
                            peer.OnDestroySceneObject(ref response);
                        }
                        break;
                    }
                case ROOM_FUNCID.ROOM_FUNCID_SERVERSVC_RPC:
                    {
                        RoomServerSVC_RPCRequest response = new RoomServerSVC_RPCRequest();
                        if (response.Unpack(ref buffer))
                        {
                            peer.OnServerRpcRequest(ref response);
                        }
                        break;
                    }
            }
        }
    }
}
