/*
 * Holds at most one master connection in a static field and turns its traffic into peer calls.
 * Connect drops any earlier connection, opens a new one through Mrs.mrs_connect and wires three
 * handlers: on connect the peer sends its proxy check, reads go to OnRead, and a drop clears the
 * field before reporting. Each Send_ method packs its request into a fresh buffer and sends it
 * under the request's MASTER_FUNCID only when Pack succeeds. OnRead works the other way: it
 * unpacks the response type that matches the incoming function id and passes it to the matching
 * IServerClock handler on NetworkCore.Peer.
 */
using App.Serialization;
using mun.STREAM;

namespace mun
{
    /// <summary>
    /// The proxy/master session: the proxy check starts once connected, master requests go out
    /// and the answers and pushes reach the peer's handlers. A drop reports DisconnectByServer.
    /// </summary>
    internal static class MunClientSessionToProxyServer
    {
        /// <summary>
        /// Null whenever no session is open. Send checks it, so requests made while disconnected
        /// are dropped without any error.
        /// </summary>
        private static MrsConnection connection;

        public static bool Connect(Mrs.MrsConnectionType type, string address, ushort port)
        {
            // Closing any earlier connection first means the field only ever refers to one
            // connection.
            Disconnect();
            // A null result means no connection object was made. Connect then returns false and
            // the field stays null, because Disconnect has already cleared it.
            connection = Mrs.mrs_connect(type, address, port);
            if (connection == null)
            {
                return false;
            }
            // The proxy check is the first message of a session. It is sent from the connect
            // callback, so it cannot go out before the connection is up. NetworkCore.Peer is read
            // when the callback fires, not when Connect runs.
            connection.OnConnect = () => ((IServerClock)NetworkCore.Peer).SendProxyCheck();
            connection.OnRead = OnRead;
            connection.OnDisconnect = OnDisconnect;
            return true;
        }

        public static void Disconnect()
        {
            if (connection != null)
            {
                connection.Close();
                // Once the field is cleared, later Send calls on this session do nothing.
                connection = null;
            }
        }

        private static void OnDisconnect()
        {
            // The field is cleared before the failure is reported, so anything the failure handler
            // sends is dropped instead of going to the dropped connection.
            connection = null;
            ((IServerClock)NetworkCore.Peer).OnConnectionFailed(PelnoTia.DisconnectCause.DisconnectByServer);
        }

        /// <summary>
        /// Packs the request and sends it under funcId. Reliability and ordering need no flags:
        /// the TCP stream delivers everything in order.
        /// </summary>
        private static void Send(MASTER_FUNCID funcId, mrs.Buffer buffer)
        {
            // With no connection the request is dropped silently, and the caller gets no result.
            if (connection != null)
            {
                connection.Send((int)funcId, buffer);
            }
        }

        public static void Send_Proxy_Check(bool reliable, bool sequence, ref ProxyCheckRequest request)
        {
            // Each request gets a fresh buffer. If Pack returns false, nothing is sent and the
            // caller is not told.
            mrs.Buffer buffer = new mrs.Buffer(0);
            if (request.Pack(ref buffer))
            {
                Send(MASTER_FUNCID.MASTER_FUNCID_PROXY_CHECK, buffer);
            }
        }

        /// <summary>
        /// The MASTER_CHECKRESULT case in OnRead passes its answer to OnMasterCheckResponse.
        /// </summary>
        public static void Send_Master_Check(bool reliable, bool sequence, ref MasterCheckRequest request)
        {
            mrs.Buffer buffer = new mrs.Buffer(0);
            if (request.Pack(ref buffer))
            {
                Send(MASTER_FUNCID.MASTER_FUNCID_MASTER_CHECK, buffer);
            }
        }

        public static void Send_Master_Lobby_ForceJoin(bool reliable, bool sequence, ref MasterLobbyForceJoinRequest request)
        {
            mrs.Buffer buffer = new mrs.Buffer(0);
            if (request.Pack(ref buffer))
            {
                Send(MASTER_FUNCID.MASTER_FUNCID_MASTER_LOBBY_FORCEJOIN, buffer);
            }
        }

        /// <summary>
        /// A MASTER_ROOM_CREATERESULT read in OnRead goes to OnRoomCreateResponse.
        /// </summary>
        public static void Send_Master_Room_Create(bool reliable, bool sequence, ref MasterRoomCreateRequest request)
        {
            mrs.Buffer buffer = new mrs.Buffer(0);
            if (request.Pack(ref buffer))
            {
                Send(MASTER_FUNCID.MASTER_FUNCID_MASTER_ROOM_CREATE, buffer);
            }
        }

        public static void Send_Master_Room_ForceJoin(bool reliable, bool sequence, ref MasterRoomForceJoinRequest request)
        {
            mrs.Buffer buffer = new mrs.Buffer(0);
            if (request.Pack(ref buffer))
            {
                Send(MASTER_FUNCID.MASTER_FUNCID_MASTER_ROOM_FORCEJOIN, buffer);
            }
        }

        public static void Send_Master_Room_Join(bool reliable, bool sequence, ref MasterRoomJoinRequest request)
        {
            mrs.Buffer buffer = new mrs.Buffer(0);
            if (request.Pack(ref buffer))
            {
                Send(MASTER_FUNCID.MASTER_FUNCID_MASTER_ROOM_JOIN, buffer);
            }
        }

        /// <summary>
        /// A MASTER_ROOM_RANDOMJOINRESULT read in OnRead goes to OnRandomJoinResponse.
        /// </summary>
        public static void Send_Master_Room_RandomJoin(bool reliable, bool sequence, ref MasterRoomRandomJoinRequest request)
        {
            mrs.Buffer buffer = new mrs.Buffer(0);
            if (request.Pack(ref buffer))
            {
                Send(MASTER_FUNCID.MASTER_FUNCID_MASTER_ROOM_RANDOMJOIN, buffer);
            }
        }

        public static void Send_Master_Room_UpdateMaxPlayers(bool reliable, bool sequence, ref MasterRoomUpdateMaxPlayersRequest request)
        {
            mrs.Buffer buffer = new mrs.Buffer(0);
            if (request.Pack(ref buffer))
            {
                Send(MASTER_FUNCID.MASTER_FUNCID_MASTER_ROOM_UPDATEMAXPLAYERS, buffer);
            }
        }

        public static void Send_Master_Room_UpdateIsVisible(bool reliable, bool sequence, ref MasterRoomUpdateIsVisibleRequest request)
        {
            mrs.Buffer buffer = new mrs.Buffer(0);
            if (request.Pack(ref buffer))
            {
                Send(MASTER_FUNCID.MASTER_FUNCID_MASTER_ROOM_UPDATEISVISIBLE, buffer);
            }
        }

        public static void Send_Master_Room_UpdateIsOpen(bool reliable, bool sequence, ref MasterRoomUpdateIsOpenRequest request)
        {
            mrs.Buffer buffer = new mrs.Buffer(0);
            if (request.Pack(ref buffer))
            {
                Send(MASTER_FUNCID.MASTER_FUNCID_MASTER_ROOM_UPDATEISOPEN, buffer);
            }
        }

        public static void Send_Master_Room_UpdateRoomParameters(bool reliable, bool sequence, ref MasterRoomUpdateRoomParametersRequest request)
        {
            mrs.Buffer buffer = new mrs.Buffer(0);
            if (request.Pack(ref buffer))
            {
                Send(MASTER_FUNCID.MASTER_FUNCID_MASTER_ROOM_UPDATEROOMPARAMETERS, buffer);
            }
        }

        public static void Send_Master_Room_UpdateLobbyParameters(bool reliable, bool sequence, ref MasterRoomUpdateLobbyParametersRequest request)
        {
            mrs.Buffer buffer = new mrs.Buffer(0);
            if (request.Pack(ref buffer))
            {
                Send(MASTER_FUNCID.MASTER_FUNCID_MASTER_ROOM_UPDATELOBBYPARAMETERS, buffer);
            }
        }

        public static void Send_Master_SearchPlayes(bool reliable, bool sequence, ref MasterSearchPlayersRequest request)
        {
            mrs.Buffer buffer = new mrs.Buffer(0);
            if (request.Pack(ref buffer))
            {
                Send(MASTER_FUNCID.MASTER_FUNCID_MASTER_SEARCHPLAYERS, buffer);
            }
        }

        /// <summary>
        /// The leave requests have no body: Send passes a null buffer straight to connection.Send.
        /// </summary>
        public static void Send_Master_Lobby_Leave(bool reliable, bool sequence)
        {
            Send(MASTER_FUNCID.MASTER_FUNCID_MASTER_LOBBY_LEAVE, null);
        }

        public static void Send_Master_Room_Leave(bool reliable, bool sequence)
        {
            Send(MASTER_FUNCID.MASTER_FUNCID_MASTER_ROOM_LEAVE, null);
        }

        private static void OnRead(int funcId, mrs.Buffer buffer)
        {
            // The peer is read once per message, before the switch. Each case builds a new
            // response and calls the handler only when Unpack succeeds, so a body that fails to
            // unpack is dropped with nothing reported.
            IServerClock peer = NetworkCore.Peer;
            // Ids without a case here are ignored, including the request ids this session sends
            // itself, such as PROXY_CHECK.
            switch ((MASTER_FUNCID)funcId)
            {
                case MASTER_FUNCID.MASTER_FUNCID_PROXY_CHECKRESULT:
                    {
                        ProxyCheckResponse response = new ProxyCheckResponse();
                        if (response.Unpack(ref buffer))
                        {
                            peer.OnProxyCheckResponse(ref response);
                        }
                        break;
                    }
                case MASTER_FUNCID.MASTER_FUNCID_MASTER_CHECKRESULT:
                    {
                        MasterCheckResponse response = new MasterCheckResponse();
                        if (response.Unpack(ref buffer))
                        {
                            peer.OnMasterCheckResponse(ref response);
                        }
                        break;
                    }
                case MASTER_FUNCID.MASTER_FUNCID_MASTER_LOBBY_FORCEJOINRESULT:
                    {
                        MasterLobbyForceJoinResponse response = new MasterLobbyForceJoinResponse();
                        if (response.Unpack(ref buffer))
                        {
                            peer.OnLobbyForceJoinResponse(ref response);
                        }
                        break;
                    }
                // No Send_ method in this session uses this id, so lobby updates arrive without
                // any request from this client.
                case MASTER_FUNCID.MASTER_FUNCID_MASTER_LOBBY_UPDATERESULT:
                    {
                        MasterLobbyUpdateResponse response = new MasterLobbyUpdateResponse();
                        if (response.Unpack(ref buffer))
                        {
                            peer.OnLobbyUpdateResponse(ref response);
                        }
                        break;
                    }
                case MASTER_FUNCID.MASTER_FUNCID_MASTER_ROOM_CREATERESULT:
                    {
                        MasterRoomCreateResponse response = new MasterRoomCreateResponse();
                        if (response.Unpack(ref buffer))
                        {
                            peer.OnRoomCreateResponse(ref response);
                        }
                        break;
                    }
                case MASTER_FUNCID.MASTER_FUNCID_MASTER_ROOM_FORCEJOINRESULT:
                    {
                        MasterRoomForceJoinResponse response = new MasterRoomForceJoinResponse();
                        if (response.Unpack(ref buffer))
                        {
                            peer.OnRoomForceJoinResponse(ref response);
                        }
                        break;
                    }
                case MASTER_FUNCID.MASTER_FUNCID_MASTER_ROOM_JOINRESULT:
                    {
                        MasterRoomJoinResponse response = new MasterRoomJoinResponse();
                        if (response.Unpack(ref buffer))
                        {
                            peer.OnRoomJoinResponse(ref response);
                        }
                        break;
                    }
                case MASTER_FUNCID.MASTER_FUNCID_MASTER_ROOM_RANDOMJOINRESULT:
                    {
                        MasterRoomRandomJoinResponse response = new MasterRoomRandomJoinResponse();
                        if (response.Unpack(ref buffer))
                        {
                            peer.OnRandomJoinResponse(ref response);
                        }
                        break;
                    }
                // The leave request goes out with a null buffer, but its result has a body that
                // must unpack before OnRoomLeaveResponse runs.
                case MASTER_FUNCID.MASTER_FUNCID_MASTER_ROOM_LEAVERESULT:
                    {
                        MasterRoomLeaveResponse response = new MasterRoomLeaveResponse();
                        if (response.Unpack(ref buffer))
                        {
                            peer.OnRoomLeaveResponse(ref response);
                        }
                        break;
                    }
                case MASTER_FUNCID.MASTER_FUNCID_MASTER_ROOM_UPDATEMAXPLAYERSRESULT:
                    {
                        MasterRoomUpdateMaxPlayersResponse response = new MasterRoomUpdateMaxPlayersResponse();
                        if (response.Unpack(ref buffer))
                        {
                            peer.OnMaxPlayersUpdated(ref response);
                        }
                        break;
                    }
                case MASTER_FUNCID.MASTER_FUNCID_MASTER_ROOM_UPDATEISVISIBLERESULT:
                    {
                        MasterRoomUpdateIsVisibleResponse response = new MasterRoomUpdateIsVisibleResponse();
                        if (response.Unpack(ref buffer))
                        {
                            peer.OnIsVisibleUpdated(ref response);
                        }
                        break;
                    }
                case MASTER_FUNCID.MASTER_FUNCID_MASTER_ROOM_UPDATEISOPENRESULT:
                    {
                        MasterRoomUpdateIsOpenResponse response = new MasterRoomUpdateIsOpenResponse();
                        if (response.Unpack(ref buffer))
                        {
                            peer.OnIsOpenUpdated(ref response);
                        }
                        break;
                    }
                case MASTER_FUNCID.MASTER_FUNCID_MASTER_ROOM_UPDATEROOMPARAMETERSRESULT:
                    {
                        MasterRoomUpdateRoomParametersResponse response = new MasterRoomUpdateRoomParametersResponse();
                        if (response.Unpack(ref buffer))
                        {
                            peer.OnRoomParametersUpdated(ref response);
                        }
                        break;
                    }
                // Like the lobby update, room updates have no matching request here and reach
                // OnRoomUpdated whenever the server sends them.
                case MASTER_FUNCID.MASTER_FUNCID_MASTER_ROOM_UPDATERESULT:
                    {
                        MasterRoomUpdateResponse response = new MasterRoomUpdateResponse();
                        if (response.Unpack(ref buffer))
                        {
                            peer.OnRoomUpdated(ref response);
                        }
                        break;
                    }
                // These results arrive after MunClient.StartPlayerSearch has already returned
                // true.
                case MASTER_FUNCID.MASTER_FUNCID_MASTER_SEARCHPLAYERSRESULT:
                    {
                        MasterSearchPlayersResponse response = new MasterSearchPlayersResponse();
                        if (response.Unpack(ref buffer))
                        {
                            peer.OnSearchPlayersResponse(ref response);
                        }
                        break;
                    }
                // Statistics updates also have no request in this session.
                case MASTER_FUNCID.MASTER_FUNCID_MASTER_STATS_UPDATERESULT:
                    {
                        MasterStatsUpdateResponse response = new MasterStatsUpdateResponse();
                        if (response.Unpack(ref buffer))
                        {
                            peer.OnStatsUpdated(ref response);
                        }
                        break;
                    }
            }
        }
    }
}
