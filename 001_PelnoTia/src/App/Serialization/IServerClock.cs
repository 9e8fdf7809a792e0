/*
 * Drives one network session in stages: Connect opens a resolver server, the resolved proxy server
 * carries the proxy check, the master check, lobby and room requests, and each room reply opens a
 * room server connection that the room login uses. Replies come back through the public
 * On...Response handlers, which turn them into MessageData for OnMessageReceived or MrsMethods for
 * SendMrsMethods; a subclass implements both. Outgoing RPCs, events and stream data are packed
 * into an mrs.Buffer behind a leading type byte, wrapped in a RoomRPCRequest, and either sent at
 * once or held in one of four queues that FlushRpcQueues drains in batches. OnRoomRpcResponse
 * reads that type byte back to route incoming payloads to OnRemoteCall, OnRpcWithArgs, OnBinaryRpc
 * or OnMessageReceived. The field lobbyOrRoomAction carries a code between steps, and ResetState
 * must run before anything is queued because it creates the queue lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using mun;
using mun.STREAM;
using PelnoTia.Definitions;

namespace App.Serialization
{
    /// <summary>
    /// The response handlers are public and take the server structs by ref; the request builders
    /// and report helpers are protected internal, and the eight abstract callbacks are where a
    /// subclass receives every result this class produces.
    /// </summary>
    internal abstract class IServerClock : PelnoTia.MonoBehaviour
    {
        /// <summary>
        /// appName, munVer, authId and customAuthParameters are stored by Connect and read later:
        /// the first three go into the master check request, the last into the proxy check request.
        /// ResetState blanks all four.
        /// </summary>
        private string appName;
        private string munVer;
        private string authId;
        private Hashtable customAuthParameters;
        /// <summary>
        /// Chosen in Connect from the current server settings. The room requests send 0 when it is
        /// TCP and 1 for anything else, and the room reply handlers reuse it to open the room
        /// server connection.
        /// </summary>
        private Mrs.MrsConnectionType connectionType;
        private string username;
        /// <summary>
        /// Taken from the proxy check reply in SendMasterCheck and sent back in SendRoomLogin.
        /// </summary>
        private ulong proxyUid;
        /// <summary>
        /// Zero after ResetState, so the first master check sends 0; OnMasterChecked then stores
        /// the id the master server returned, and SendRoomLogin sends it on.
        /// </summary>
        private uint clientUid;
        /// <summary>
        /// Set by OnRoomEntered and stamped into every RoomRPCRequest and the host id update.
        /// Nothing but ResetState clears it, so after leaving a room it keeps the last room's id.
        /// </summary>
        private ulong roomId;
        /// <summary>
        /// Compared with the loaded Unity level name in ResumeOrRejoin; LeaveRoom and
        /// ResumeOrRejoin store it.
        /// </summary>
        private string lastLoadedLevel;
        /// <summary>
        /// Requests held until FlushRpcQueues, which sends each list with a fixed flag pair: _RT
        /// with reliable and sequence both set, _RF reliable only, _NT sequence only, _NF neither.
        /// All four are null until ResetState creates them, so queueing or flushing before that
        /// throws NullReferenceException.
        /// </summary>
        private List<RoomRPCRequest> sendBufferQue_RT;
        private List<RoomRPCRequest> sendBufferQue_RF;
        private List<RoomRPCRequest> sendBufferQue_NT;
        private List<RoomRPCRequest> sendBufferQue_NF;
        /// <summary>
        /// Only read and written through GetPlayerId and SetPlayerId; OnRoomEntered passes its
        /// playerId argument into the method parameters without storing it here.
        /// </summary>
        private int playerId;
        private bool isHost;
        /// <summary>
        /// Disconnected after ResetState or a failed Connect, Connecting once the resolver
        /// connection starts, Connected when the master check succeeds.
        /// </summary>
        private PeerStateValue connectionState;
        /// <summary>
        /// Records which request led to the current room connection. The room reply handlers set
        /// Code227, Code226 or Code225 before connecting to the room server, and OnRoomEntered and
        /// OnRoomLoginResponse report the login under that code. DisconnectForLevelLoad sets
        /// Code254, which ResumeOrRejoin tests; DisconnectFromRoom sets Code228.
        /// </summary>
        private ResultCodes lobbyOrRoomAction;
        /// <summary>
        /// Holds "address:port" from the last Connect; ResetState does not clear it, and neither
        /// does a failed Connect.
        /// </summary>
        private string serverAddress = string.Empty;
        /// <summary>
        /// Only stored and returned here; ResetState leaves it as it is.
        /// </summary>
        private bool sendingOnlyAcks;
        /// <summary>
        /// Only stored and returned here; ResetState leaves it as it is.
        /// </summary>
        private int messageLimit;

        /// <summary>
        /// Called by OnConnectionFailed and OnMaxConnectionReached after their notification has
        /// gone out to all behaviours.
        /// </summary>
        public abstract void OnConnectionClosed();
        public abstract void OnStatusChanged(StatusCode statusCode);
        public abstract void OnBinaryRpc(int viewId, object[] parameters, byte[] data);
        public abstract void OnRpcWithArgs(byte method, object[] parameters);
        public abstract void OnRemoteCall(object[] parameters, PelnoTia.NormerelPlayer sender, int viewId, short rpcName);
        /// <summary>
        /// Receives both messages decoded from room payloads and messages built here from master
        /// and room server replies, such as room lists, lobby info, player joins and leaves, and
        /// parameter updates.
        /// </summary>
        public abstract void OnMessageReceived(MessageData messageData);
        /// <summary>
        /// Receives every MrsMethods result built here, including those built by SendCommand.
        /// </summary>
        public abstract void SendMrsMethods(MrsMethods methods);
        /// <summary>
        /// Fed by OnRoomInfo with the host id carried in each room info, on room entry and on every
        /// player join or leave.
        /// </summary>
        public abstract void OnHostIdChanged(int hostId);

        protected internal string GetClientName()
        {
            return username;
        }

        protected internal int GetTimestampMs()
        {
            // Milliseconds since the Unix epoch are about 1.7e12, beyond the int range; in the
            // default unchecked context the cast keeps only the low 32 bits, so the value wraps
            // every 2^32 ms (about 49.7 days) and can be negative.
            return (int)(long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
        }

        /// <summary>
        /// The server time in milliseconds. The stand-in server keeps no clock of its own, so
        /// this is the wrapped UTC millisecond count of GetTimestampMs.
        /// </summary>
        protected internal int GetServerTimestamp()
        {
            return GetTimestampMs();
        }

        protected internal string GetServerAddress()
        {
            return serverAddress;
        }

        protected internal PeerStateValue GetPeerStateValue()
        {
            return connectionState;
        }

        /// <summary>
        /// While set, the bridge stops dispatching received messages (during a level load).
        /// </summary>
        protected internal void SetSendingOnlyAcks(bool value)
        {
            sendingOnlyAcks = value;
        }

        protected internal bool IsSendingOnlyAcks()
        {
            return sendingOnlyAcks;
        }

        protected internal int GetMessageLimit()
        {
            return messageLimit;
        }

        protected internal void SetMessageLimit(int value)
        {
            messageLimit = value;
        }

        protected internal ulong GetProxyUid()
        {
            return proxyUid;
        }

        protected internal uint GetClientUid()
        {
            return clientUid;
        }

        protected internal ulong GetRoomId()
        {
            return roomId;
        }

        protected internal int GetPlayerId()
        {
            return playerId;
        }

        protected internal void SetPlayerId(int value)
        {
            playerId = value;
        }

        protected internal bool GetIsHost()
        {
            return isHost;
        }

        protected internal void SetIsHost(bool value)
        {
            isHost = value;
        }

        /// <summary>
        /// Returns the same field as GetPeerStateValue.
        /// </summary>
        protected internal PeerStateValue GetPeerState()
        {
            return connectionState;
        }

        /// <summary>
        /// The only way outside this class to change connectionState; internal rather than
        /// protected internal, unlike the other setters.
        /// </summary>
        internal void SetPeerState(PeerStateValue value)
        {
            connectionState = value;
        }

        /// <summary>
        /// Builds the result through MrsCommandFactory from the method code and result and passes
        /// it to SendMrsMethods; the failure paths of the reply handlers use it with a result of -1
        /// or a mapped error code.
        /// </summary>
        protected internal void SendCommand(byte code, short result)
        {
            this.SendMrsMethods(MrsCommandFactory.Create(code, result));
        }

        /// <summary>
        /// Must run before the first Connect and before any RPC is queued, since the four queue
        /// lists only exist after it. Calling it again drops anything still queued. serverAddress,
        /// sendingOnlyAcks and messageLimit keep their values.
        /// </summary>
        protected internal void ResetState()
        {
            appName = string.Empty;
            munVer = string.Empty;
            authId = string.Empty;
            customAuthParameters = new Hashtable();
            connectionType = Mrs.MrsConnectionType.NONE;
            username = string.Empty;
            proxyUid = 0;
            clientUid = 0;
            roomId = 0;
            lastLoadedLevel = string.Empty;
            sendBufferQue_RT = new List<RoomRPCRequest>();
            sendBufferQue_NT = new List<RoomRPCRequest>();
            sendBufferQue_RF = new List<RoomRPCRequest>();
            sendBufferQue_NF = new List<RoomRPCRequest>();
            playerId = 0;
            isHost = false;
            connectionState = PeerStateValue.Disconnected;
            lobbyOrRoomAction = ResultCodes.Zero;
        }

        /// <summary>
        /// Returns true only to say the resolver connection has started; the rest of the handshake
        /// continues in OnResolvedTcpAddress or OnResolvedUdpAddress, and the stored app, version,
        /// auth id and custom auth parameters are used later in the proxy and master checks.
        /// </summary>
        public bool Connect(string address, ushort port, string appName, string munVer, string authId, Hashtable customAuthParameters)
        {
            this.appName = appName;
            this.munVer = munVer;
            this.authId = authId;
            this.customAuthParameters = customAuthParameters;
            // For example, address "host" and port 5055 give "host:5055"; this is stored before
            // the connection is tried, so it stays set even when Connect returns false.
            this.serverAddress = address + ":" + port;

            // If the host protocol is neither TCP nor UDP, connectionType keeps whatever it held
            // before, which is NONE after ResetState.
            if (SettingsBase.GetCurrentServerSettings().HostProtocol == ConnectionProtocol.TCP)
            {
                connectionType = Mrs.MrsConnectionType.TCP;
            }
            else if (SettingsBase.GetCurrentServerSettings().HostProtocol == ConnectionProtocol.UDP)
            {
                connectionType = Mrs.MrsConnectionType.UDP;
            }

            // On failure every behaviour is told with ExceptionOnConnect and the state goes back
            // to Disconnected, but OnConnectionClosed is not called on this path.
            if (!MunClientSessionToResolverServer.Connect(connectionType, address, port))
            {
                MultiplayerPeer.NotifyAllBehaviours(PelnoTia.NormerelNetworkingMessage.OnConnectToServerFailed, new object[] { PelnoTia.DisconnectCause.ExceptionOnConnect });
                connectionState = PeerStateValue.Disconnected;
                return false;
            }

            connectionState = PeerStateValue.Connecting;
            return true;
        }

        /// <summary>
        /// Tells every behaviour about the failure first and only then calls OnConnectionClosed, so
        /// listeners see the cause before the subclass tears down.
        /// </summary>
        public void OnConnectionFailed(PelnoTia.DisconnectCause cause)
        {
            MultiplayerPeer.NotifyAllBehaviours(PelnoTia.NormerelNetworkingMessage.OnConnectionFail, new object[] { cause });
            this.OnConnectionClosed();
        }

        /// <summary>
        /// Reports ExceptionOnConnect as the cause in the notification, then closes the same way as
        /// OnConnectionFailed.
        /// </summary>
        public void OnMaxConnectionReached()
        {
            MultiplayerPeer.NotifyAllBehaviours(PelnoTia.NormerelNetworkingMessage.OnNormerelMaxConnectionReached, new object[] { PelnoTia.DisconnectCause.ExceptionOnConnect });
            this.OnConnectionClosed();
        }

        /// <summary>
        /// Builds the first request sent over the proxy connection; its reply arrives in
        /// OnProxyCheckResponse, which goes on to the master check.
        /// </summary>
        public void SendProxyCheck()
        {
            ProxyCheckRequest request = new ProxyCheckRequest();
            // Only the two web server auth types set isUseCustomAuth; None and any other value
            // leave the request's address and parameter fields at their defaults.
            switch (PelnoTia.NormerelNetworkSettings.NormerelServerSettings.CustomAuthType)
            {
                case PelnoTia.ServerSettings.CustomAuthenticationType.None:
                    request.isUseCustomAuth = 0;
                    break;
                // Here the client names the auth server address itself, taken from the settings;
                // the server-appointed case below sends a 0 flag and no address.
                case PelnoTia.ServerSettings.CustomAuthenticationType.WebServer_AppointClient:
                    request.isUseCustomAuth = 1;
                    request.isUseClientCustomAuthServerAddress = 1;
                    request.customAuthServerAddress = new Text(PelnoTia.NormerelNetworkSettings.NormerelServerSettings.CustomAuthServerAddress);
                    request.isIgnoreCustomAuthError = PelnoTia.NormerelNetworkSettings.NormerelServerSettings.CustomAuth_IgnoreError ? (byte)1 : (byte)0;
                    // A null parameter table is not an error: the parameter fields of the request
                    // are simply left unset.
                    if (null != customAuthParameters)
                    {
                        request.customAuthParameters = ParameterPacker.HashTableToKeyValues(ref customAuthParameters);
                        // The length is cast to ushort, so it is exact only up to 65535 packed
                        // entries.
                        request.customAuthParametersLen = (ushort)request.customAuthParameters.Length;
                    }
                    break;
                case PelnoTia.ServerSettings.CustomAuthenticationType.WebServer_AppointServer:
                    request.isUseCustomAuth = 1;
                    request.isUseClientCustomAuthServerAddress = 0;
                    request.isIgnoreCustomAuthError = PelnoTia.NormerelNetworkSettings.NormerelServerSettings.CustomAuth_IgnoreError ? (byte)1 : (byte)0;
                    if (null != customAuthParameters)
                    {
                        request.customAuthParameters = ParameterPacker.HashTableToKeyValues(ref customAuthParameters);
                        request.customAuthParametersLen = (ushort)request.customAuthParameters.Length;
                    }
                    break;
            }
            MunClientSessionToProxyServer.Send_Proxy_Check(true, true, ref request);
        }

        /// <summary>
        /// Called from OnProxyCheckResponse with the proxy-assigned uid, which is stored first so
        /// SendRoomLogin can send it later.
        /// </summary>
        private void SendMasterCheck(ulong proxyUid)
        {
            this.proxyUid = proxyUid;
            MasterCheckRequest request = new MasterCheckRequest();
            request.appName = new Text(appName);
            request.munVer = new Text(munVer);
            request.authId = new Text(authId);
            request.clientName = new Text(SessionStore.GetClientName());
            // Still 0 on a first connection after ResetState; the real client uid arrives in the
            // reply.
            request.clientUid = GetClientUid();
            // Asks the master server to include lobby info in its reply only when
            // EnableGetLobbyData is set; OnMasterCheckResponse reports whatever lobby entries come
            // back.
            request.isUpdateLobbyInfo = AlneTec.NormerelNetwork.EnableGetLobbyData ? (byte)1 : (byte)0;
            MunClientSessionToProxyServer.Send_Master_Check(true, true, ref request);
        }

        /// <summary>
        /// Runs on a successful master check. With autoJoinLobby the OnConnectedToServer
        /// notification is not sent here; the lobby join reply leads to OnLobbyJoined and its
        /// OnJoinedLobby notification instead.
        /// </summary>
        private void OnMasterChecked(uint clientUid)
        {
            connectionState = PeerStateValue.Connected;
            this.clientUid = clientUid;
            if (AlneTec.NormerelNetwork.autoJoinLobby)
            {
                this.JoinLobby(AlneTec.NormerelNetwork.lobby.Name, AlneTec.NormerelNetwork.lobby.Kind);
            }
            else
            {
                MultiplayerPeer.NotifyAllBehaviours(PelnoTia.NormerelNetworkingMessage.OnConnectedToServer, new object[0]);
            }
        }

        /// <summary>
        /// Sends both uids gathered during the handshake: the master uid from OnMasterChecked and
        /// the proxy uid from SendMasterCheck. The reply is handled by OnRoomLoginResponse, which
        /// reports under lobbyOrRoomAction.
        /// </summary>
        public void SendRoomLogin()
        {
            RoomLoginPlayerRequest request = new RoomLoginPlayerRequest();
            request.clientUidForMasterServer = GetClientUid();
            request.clientUidForProxyServer = this.GetProxyUid();
            MunClientSessionToRoomServer.Send_Room_LoginPlayer(true, true, ref request);
        }

        /// <summary>
        /// Only after DisconnectForLevelLoad (Code254) is the session resumed; in every other state
        /// the room is left instead.
        /// </summary>
        public void ResumeOrRejoin()
        {
            if (lobbyOrRoomAction == ResultCodes.Code254)
            {
                // The 254 method result goes out before the level check, so it is sent even when
                // the rest is skipped.
                MrsMethods methods = new MrsMethods();
                methods.SetCode((byte)254);
                this.SendMrsMethods(methods);

                // When the loaded level is the one already recorded, nothing more happens, so a
                // repeated call for the same level does not join the lobby or notify twice.
                if (lastLoadedLevel == UnityEngine.Application.loadedLevelName)
                {
                    return;
                }
                lastLoadedLevel = UnityEngine.Application.loadedLevelName;

                // Same branch as OnMasterChecked: either rejoin the configured lobby or tell every
                // behaviour the connection is up.
                if (AlneTec.NormerelNetwork.autoJoinLobby)
                {
                    this.JoinLobby(AlneTec.NormerelNetwork.lobby.Name, AlneTec.NormerelNetwork.lobby.Kind);
                }
                else
                {
                    MultiplayerPeer.NotifyAllBehaviours(PelnoTia.NormerelNetworkingMessage.OnConnectedToServer, new object[0]);
                }
            }
            else
            {
                LeaveRoom();
            }
        }

        /// <summary>
        /// Query is sent as kind 2, Random as 3 and every other kind as 0; CreateRoom,
        /// ForceJoinRoom and JoinRandomRoom use the same mapping. The reply is handled by
        /// OnLobbyForceJoinResponse.
        /// </summary>
        protected internal void JoinLobby(string lobbyName, PelnoTia.LobbyKind lobbyKind)
        {
            MasterLobbyForceJoinRequest request = new MasterLobbyForceJoinRequest();
            request.lobbyInfo.lobbyName = new Text(lobbyName);
            if (lobbyKind == PelnoTia.LobbyKind.Query)
            {
                request.lobbyInfo.lobbyKind = 2;
            }
            else if (lobbyKind == PelnoTia.LobbyKind.Random)
            {
                request.lobbyInfo.lobbyKind = 3;
            }
            else
            {
                request.lobbyInfo.lobbyKind = 0;
            }
            MunClientSessionToProxyServer.Send_Master_Lobby_ForceJoin(true, true, ref request);
        }

        /// <summary>
        /// Notifies behaviours first, then passes method code 229 to SendMrsMethods.
        /// </summary>
        protected internal void OnLobbyJoined()
        {
            MultiplayerPeer.NotifyAllBehaviours(PelnoTia.NormerelNetworkingMessage.OnJoinedLobby, new object[0]);
            MrsMethods methods = new MrsMethods();
            methods.SetCode((byte)229);
            this.SendMrsMethods(methods);
        }

        /// <summary>
        /// Turns one lobby summary into a code 224 message as if it came from the server; isRemove
        /// travels as a plain bool under key 239.
        /// </summary>
        protected internal void ReportLobbyInfo(SummaryLobbyInfo lobbyInfo, bool isRemove)
        {
            MessageData messageData = new MessageData();
            messageData.Code = 224;
            messageData.Parameters = new Dictionary<byte, object>();
            messageData.Parameters.Add((byte)213, lobbyInfo.lobbyName.text);
            messageData.Parameters.Add((byte)212, lobbyInfo.lobbyKind);
            messageData.Parameters.Add((byte)229, lobbyInfo.playerCount);
            messageData.Parameters.Add((byte)228, lobbyInfo.roomCount);
            messageData.Parameters.Add((byte)239, isRemove);
            this.OnMessageReceived(messageData);
        }

        /// <summary>
        /// Builds a code 230 message whose key 222 holds a table of room name to room table. Each
        /// room table is the unpacked room parameters plus fixed byte keys for max players,
        /// visibility, openness, player count and host id.
        /// </summary>
        protected internal void ReportRoomList(SummaryRoomInfo[] roomInfos, uint roomInfoLen)
        {
            Hashtable roomList = new Hashtable();
            // Loops to roomInfoLen rather than the array length, so roomInfoLen must not exceed
            // roomInfos.Length or the index throws.
            for (uint forIdx = 0; forIdx < roomInfoLen; ++forIdx)
            {
                SummaryRoomInfo roomInfo = roomInfos[forIdx];
                Hashtable room = ParameterPacker.KeyValuesToHashTable(ref roomInfo.roomParameters, roomInfo.roomParametersLen);
                // Hashtable.Add throws ArgumentException on an existing key, so room parameters
                // that already hold byte key 255, 254, 253, 252 or 248 make this throw.
                room.Add((byte)255, roomInfo.maxPlayers);
                room.Add((byte)254, 0 != roomInfo.isVisible);
                room.Add((byte)253, 0 != roomInfo.isOpen);
                room.Add((byte)252, (int)roomInfo.playersLen);
                room.Add((byte)248, roomInfo.hostId);
                // Two rooms with the same name likewise throw here, since the outer table is keyed
                // by name.
                roomList.Add(roomInfo.name.text, room);
            }

            MessageData messageData = new MessageData();
            messageData.Code = 230;
            messageData.Parameters = new Dictionary<byte, object>();
            messageData.Parameters.Add((byte)222, roomList);
            this.OnMessageReceived(messageData);
        }

        /// <summary>
        /// Leaves the lobby on the master side and then drops any room server connection, which
        /// sets lobbyOrRoomAction to Code228.
        /// </summary>
        protected internal void LeaveLobby()
        {
            MunClientSessionToProxyServer.Send_Master_Lobby_Leave(true, true);
            this.DisconnectFromRoom();
        }

        /// <summary>
        /// Sets Code228 before disconnecting, so ResumeOrRejoin afterwards takes the LeaveRoom
        /// branch, then passes method code 228 to SendMrsMethods.
        /// </summary>
        protected internal void DisconnectFromRoom()
        {
            lobbyOrRoomAction = ResultCodes.Code228;
            MunClientSessionToRoomServer.Disconnect();
            MrsMethods methods = new MrsMethods();
            methods.SetCode((byte)228);
            this.SendMrsMethods(methods);
        }

        /// <summary>
        /// Sends the create request over the proxy connection; OnRoomCreateResponse then sets
        /// Code227 and connects to the room server it names.
        /// </summary>
        protected internal void CreateRoom(string roomName, byte maxPlayers, bool isVisible, bool isOpen, PelnoTia.LobbyInfo lobby, Hashtable roomParameters, string[] lobbyParameters)
        {
            // A null or empty name is replaced with a new GUID string, for example "3f2b...-..."
            // in the standard 36-character form, so the room always gets a name.
            if (roomName == null || string.Empty == roomName)
            {
                roomName = Guid.NewGuid().ToString();
            }
            if (lobby == null)
            {
                lobby = new PelnoTia.LobbyInfo(string.Empty, PelnoTia.LobbyKind.Default);
            }

            MasterRoomCreateRequest request = new MasterRoomCreateRequest();
            // Anything other than TCP, including NONE, is sent as 1.
            request.protocol = (Mrs.MrsConnectionType.TCP == connectionType) ? (byte)0 : (byte)1;
            request.roomInfo.name = new Text(roomName);
            request.roomInfo.maxPlayers = maxPlayers;
            request.roomInfo.isVisible = isVisible ? (byte)1 : (byte)0;
            request.roomInfo.isOpen = isOpen ? (byte)1 : (byte)0;
            // Lobby parameter strings go through LobbyPacker and room parameters through
            // ParameterPacker; both lengths are cast to ushort.
            request.roomInfo.roomParameters = ParameterPacker.HashTableToKeyValues(ref roomParameters);
            request.roomInfo.roomParametersLen = (ushort)request.roomInfo.roomParameters.Length;
            request.roomInfo.lobbyParameters = LobbyPacker.Pack(ref lobbyParameters);
            request.roomInfo.lobbyParametersLen = (ushort)request.roomInfo.lobbyParameters.Length;
            request.lobbyInfo.lobbyName = new Text(lobby.Name);
            request.lobbyInfo.lobbyKind = 0;
            if (lobby.Kind == PelnoTia.LobbyKind.Query)
            {
                request.lobbyInfo.lobbyKind = 2;
            }
            else if (lobby.Kind == PelnoTia.LobbyKind.Random)
            {
                request.lobbyInfo.lobbyKind = 3;
            }
            MunClientSessionToProxyServer.Send_Master_Room_Create(true, true, ref request);
        }

        /// <summary>
        /// Only the name and protocol are sent; OnRoomJoinResponse handles the reply and maps some
        /// server errors to fixed codes.
        /// </summary>
        protected internal void JoinRoom(string roomName)
        {
            MasterRoomJoinRequest request = new MasterRoomJoinRequest();
            request.protocol = (Mrs.MrsConnectionType.TCP == connectionType) ? (byte)0 : (byte)1;
            request.roomName = new Text(roomName);
            MunClientSessionToProxyServer.Send_Master_Room_Join(true, true, ref request);
        }

        /// <summary>
        /// Unlike CreateRoom, a null or empty roomName is sent as given; only a null lobby is
        /// replaced by a default one with an empty name.
        /// </summary>
        protected internal void ForceJoinRoom(string roomName, byte maxPlayers, bool isVisible, bool isOpen, PelnoTia.LobbyInfo lobby, Hashtable roomParameters, string[] lobbyParameters)
        {
            if (lobby == null)
            {
                lobby = new PelnoTia.LobbyInfo(string.Empty, PelnoTia.LobbyKind.Default);
            }

            MasterRoomForceJoinRequest request = new MasterRoomForceJoinRequest();
            request.protocol = (Mrs.MrsConnectionType.TCP == connectionType) ? (byte)0 : (byte)1;
            request.roomInfo.name = new Text(roomName);
            request.roomInfo.maxPlayers = maxPlayers;
            request.roomInfo.isVisible = isVisible ? (byte)1 : (byte)0;
            request.roomInfo.isOpen = isOpen ? (byte)1 : (byte)0;
            request.roomInfo.roomParameters = ParameterPacker.HashTableToKeyValues(ref roomParameters);
            request.roomInfo.roomParametersLen = (ushort)request.roomInfo.roomParameters.Length;
            request.roomInfo.lobbyParameters = LobbyPacker.Pack(ref lobbyParameters);
            request.roomInfo.lobbyParametersLen = (ushort)request.roomInfo.lobbyParameters.Length;
            request.lobbyInfo.lobbyName = new Text(lobby.Name);
            request.lobbyInfo.lobbyKind = 0;
            if (lobby.Kind == PelnoTia.LobbyKind.Query)
            {
                request.lobbyInfo.lobbyKind = 2;
            }
            else if (lobby.Kind == PelnoTia.LobbyKind.Random)
            {
                request.lobbyInfo.lobbyKind = 3;
            }
            MunClientSessionToProxyServer.Send_Master_Room_ForceJoin(true, true, ref request);
        }

        /// <summary>
        /// Null room parameters, lobby and filter are replaced with an empty table, a default lobby
        /// and an empty string, so all of them are optional.
        /// </summary>
        protected internal void JoinRandomRoom(byte maxPlayers, MatchmakingMode matchingMode, PelnoTia.LobbyInfo lobby, string keyValueFilter, Hashtable roomParameters)
        {
            if (null == roomParameters)
            {
                roomParameters = new Hashtable();
            }
            if (lobby == null)
            {
                lobby = new PelnoTia.LobbyInfo(string.Empty, PelnoTia.LobbyKind.Default);
            }
            if (keyValueFilter == null)
            {
                keyValueFilter = string.Empty;
            }

            MasterRoomRandomJoinRequest request = new MasterRoomRandomJoinRequest();
            request.protocol = (Mrs.MrsConnectionType.TCP == connectionType) ? (byte)0 : (byte)1;
            request.maxPlayers = maxPlayers;
            // The matching mode goes out as the byte value of the enum.
            request.matchingMode = (byte)matchingMode;
            request.lobbyInfo.lobbyName = new Text(lobby.Name);
            request.lobbyInfo.lobbyKind = 0;
            if (lobby.Kind == PelnoTia.LobbyKind.Query)
            {
                request.lobbyInfo.lobbyKind = 2;
            }
            else if (lobby.Kind == PelnoTia.LobbyKind.Random)
            {
                request.lobbyInfo.lobbyKind = 3;
            }
            request.keyValueFilter = new Text(keyValueFilter);
            request.roomParameters = ParameterPacker.HashTableToKeyValues(ref roomParameters);
            request.roomParametersLen = (ushort)request.roomParameters.Length;
            MunClientSessionToProxyServer.Send_Master_Room_RandomJoin(true, true, ref request);
        }

        /// <summary>
        /// Runs on a successful room login: stores the room id for later RPCs, reports the entry
        /// under the code in lobbyOrRoomAction, then feeds the host id and every listed player
        /// through the same paths used for later joins.
        /// </summary>
        protected internal void OnRoomEntered(mun.STREAM.RoomInfo roomInfo, ulong roomId, int playerId)
        {
            this.roomId = roomId;

            MrsMethods methods = new MrsMethods();
            // This is how a create, join or random join reports success: the code recorded by its
            // reply handler becomes the method code, with result 0.
            methods.SetCode((byte)lobbyOrRoomAction);
            methods.SetResult((short)0);
            methods.GetParameters()[ParamKeys.RoomName] = roomInfo.name.text;
            methods.GetParameters()[ParamKeys.MaxPlayers] = roomInfo.maxPlayers;
            methods.GetParameters()[ParamKeys.PlayerId] = playerId;
            methods.GetParameters()[ParamKeys.IsVisible] = 0 != roomInfo.isVisible;
            methods.GetParameters()[ParamKeys.IsOpen] = 0 != roomInfo.isOpen;
            methods.GetParameters()[ParamKeys.RoomParameters] = ParameterPacker.KeyValuesToHashTable(ref roomInfo.roomParameters, roomInfo.roomParametersLen);
            methods.GetParameters()[ParamKeys.LobbyParameters] = LobbyPacker.Unpack(ref roomInfo.lobbyParameters, roomInfo.lobbyParametersLen);
            this.SendMrsMethods(methods);

            // Host id goes out before the player list, so the subclass knows the host when the
            // first player message arrives.
            this.OnRoomInfo(roomInfo);
            for (ushort forIdx = 0; forIdx < roomInfo.playersLen; ++forIdx)
            {
                this.OnPlayerInfo(roomInfo.players[forIdx]);
            }
        }

        /// <summary>
        /// Only the host id is taken from the room info.
        /// </summary>
        protected internal void OnRoomInfo(mun.STREAM.RoomInfo roomInfo)
        {
            this.OnHostIdChanged(roomInfo.hostId);
        }

        /// <summary>
        /// Builds a code 255 message with the player id under key 254 and a property table whose
        /// key 255 holds the player name.
        /// </summary>
        protected internal void OnPlayerInfo(mun.STREAM.PlayerInfo player)
        {
            MessageData messageData = new MessageData();
            messageData.Code = 255;
            messageData.Parameters = new Dictionary<byte, object>();
            messageData.Parameters.Add((byte)254, player.id);
            Hashtable properties = new Hashtable();
            properties.Add((byte)255, player.name.text);
            messageData.Parameters.Add((byte)249, properties);
            this.OnMessageReceived(messageData);
        }

        /// <summary>
        /// A removal sends only the flag under key 251 for that room name; an update sends the same
        /// full room table that ReportRoomList builds. Both arrive as code 229 with the room table
        /// under key 222.
        /// </summary>
        protected internal void ReportRoomInfo(SummaryRoomInfo roomInfo, bool isRemove)
        {
            Hashtable roomList = new Hashtable();
            Hashtable room;
            if (isRemove)
            {
                room = new Hashtable();
                room.Add((byte)251, isRemove);
            }
            else
            {
                room = ParameterPacker.KeyValuesToHashTable(ref roomInfo.roomParameters, roomInfo.roomParametersLen);
                room.Add((byte)255, roomInfo.maxPlayers);
                room.Add((byte)254, 0 != roomInfo.isVisible);
                room.Add((byte)253, 0 != roomInfo.isOpen);
                room.Add((byte)252, (int)roomInfo.playersLen);
                room.Add((byte)248, roomInfo.hostId);
            }
            roomList.Add(roomInfo.name.text, room);

            MessageData messageData = new MessageData();
            messageData.Code = 229;
            messageData.Parameters = new Dictionary<byte, object>();
            messageData.Parameters.Add((byte)222, roomList);
            this.OnMessageReceived(messageData);
        }

        /// <summary>
        /// Each name is written into the request's own playerNames array, so that array must
        /// already hold at least as many entries as are passed; a null playerNames throws at the
        /// Length read. The reply goes to OnSearchPlayersResponse.
        /// </summary>
        protected internal void SearchPlayers(string[] playerNames)
        {
            MasterSearchPlayersRequest request = new MasterSearchPlayersRequest();
            request.playerNamesLen = (ushort)playerNames.Length;
            for (ushort forIdx = 0; forIdx < request.playerNamesLen; ++forIdx)
            {
                request.playerNames[forIdx].text = playerNames[forIdx];
            }
            MunClientSessionToProxyServer.Send_Master_SearchPlayes(true, true, ref request);
        }

        /// <summary>
        /// The master server's answer comes back through OnMaxPlayersUpdated; the same pattern
        /// holds for the visibility, openness, room parameter and lobby parameter updates below.
        /// </summary>
        protected internal void UpdateMaxPlayers(byte maxPlayers)
        {
            MasterRoomUpdateMaxPlayersRequest request = new MasterRoomUpdateMaxPlayersRequest();
            request.maxPlayers = maxPlayers;
            MunClientSessionToProxyServer.Send_Master_Room_UpdateMaxPlayers(true, true, ref request);
        }

        protected internal void UpdateIsVisible(bool isVisible)
        {
            MasterRoomUpdateIsVisibleRequest request = new MasterRoomUpdateIsVisibleRequest();
            request.isVisible = isVisible ? (byte)1 : (byte)0;
            MunClientSessionToProxyServer.Send_Master_Room_UpdateIsVisible(true, true, ref request);
        }

        protected internal void UpdateIsOpen(bool isOpen)
        {
            MasterRoomUpdateIsOpenRequest request = new MasterRoomUpdateIsOpenRequest();
            request.isOpen = isOpen ? (byte)1 : (byte)0;
            MunClientSessionToProxyServer.Send_Master_Room_UpdateIsOpen(true, true, ref request);
        }

        protected internal void UpdateRoomParameters(Hashtable roomParameters)
        {
            MasterRoomUpdateRoomParametersRequest request = new MasterRoomUpdateRoomParametersRequest();
            request.roomParameters = ParameterPacker.HashTableToKeyValues(ref roomParameters);
            request.roomParametersLen = (ushort)request.roomParameters.Length;
            MunClientSessionToProxyServer.Send_Master_Room_UpdateRoomParameters(true, true, ref request);
        }

        /// <summary>
        /// Wraps any parameter table as a code 253 message with the table under key 251 and 0 under
        /// key 253; all the update handlers below report through it.
        /// </summary>
        protected internal void NotifyRoomParameters(Hashtable roomParameters)
        {
            MessageData messageData = new MessageData();
            messageData.Code = 253;
            messageData.Parameters = new Dictionary<byte, object>();
            messageData.Parameters.Add((byte)251, roomParameters);
            messageData.Parameters.Add((byte)253, 0);
            this.OnMessageReceived(messageData);
        }

        protected internal void UpdateLobbyParameters(string[] lobbyParameters)
        {
            MasterRoomUpdateLobbyParametersRequest request = new MasterRoomUpdateLobbyParametersRequest();
            request.lobbyParameters = LobbyPacker.Pack(ref lobbyParameters);
            request.lobbyParametersLen = (ushort)request.lobbyParameters.Length;
            MunClientSessionToProxyServer.Send_Master_Room_UpdateLobbyParameters(true, true, ref request);
        }

        /// <summary>
        /// Goes to the room server rather than the proxy, using the room id stored by
        /// OnRoomEntered; OnHostIdUpdated reports the result under key 248.
        /// </summary>
        protected internal void UpdateHostId(int hostId)
        {
            RoomUpdateHostIdRequest request = new RoomUpdateHostIdRequest();
            request.roomId = roomId;
            request.hostId = hostId;
            MunClientSessionToRoomServer.Send_Room_UpdateHostId(true, true, ref request);
        }

        /// <summary>
        /// Used for view stream data from SendHashtableRpc. It differs from EnqueueRpcRequest only
        /// in the size limit it checks, ObjectStreamSendLimitBytesPerFrame; once queued, the
        /// request is batched against the RPC limit in MergedRpcSend like any other.
        /// </summary>
        private void EnqueueStreamRequest(bool isBuffered, byte target, int sender, int[] targetIds, byte[] data, bool reliable, bool sequence)
        {
            // More than 255 target ids is logged and the request dropped. targetIds must not be
            // null, since its Length is read here.
            if ((ushort)targetIds.Length > 255)
            {
                MunLogger.MRSEXT_LOG_ERR(Private.PrivateClass.GetString14(), new object[] { targetIds.Length, (ushort)255 });
                return;
            }

            RoomRPCRequest request = new RoomRPCRequest();
            request.roomId = roomId;
            request.targets = target;
            request.senderId = sender;
            request.targetIdsLen = (ushort)targetIds.Length;
            for (ushort forIdx = 0; forIdx < request.targetIdsLen; ++forIdx)
            {
                request.targetIds[forIdx] = targetIds[forIdx];
            }
            request.data = new Binary(data);

            // A request larger than the per-frame limit is logged and dropped, not split; for
            // example, a limit of 1000 drops a 1200-byte request.
            if (request.Size() > (long)SettingsBase.GetCurrentServerSettings().ObjectStreamSendLimitBytesPerFrame)
            {
                MunLogger.MRSEXT_LOG_ERR(Private.PrivateClass.GetString15(), new object[] { request.Size(), SettingsBase.GetCurrentServerSettings().ObjectStreamSendLimitBytesPerFrame });
                return;
            }

            // Buffered requests wait for FlushRpcQueues; unbuffered ones go straight to the room
            // server with the caller's reliable and sequence flags.
            if (isBuffered)
            {
                if (reliable)
                {
                    if (sequence)
                    {
                        sendBufferQue_RT.Add(request);
                    }
                    else
                    {
                        sendBufferQue_RF.Add(request);
                    }
                }
                else if (sequence)
                {
                    sendBufferQue_NT.Add(request);
                }
                else
                {
                    sendBufferQue_RF.Add(request);
                }
            }
            else
            {
                MunClientSessionToRoomServer.Send_Room_RPC(reliable, sequence, ref request);
            }
        }

        /// <summary>
        /// Same checks and queue choice as EnqueueStreamRequest, but measured against
        /// RpcSendLimitBytesPerFrame; it takes the whole data array, and SendEventToPlayer is the
        /// caller here that uses it.
        /// </summary>
        private void EnqueueRpcRequest(bool isBuffered, byte target, int sender, int[] targetIds, byte[] data, bool reliable, bool sequence)
        {
            if ((ushort)targetIds.Length > 255)
            {
                MunLogger.MRSEXT_LOG_ERR(Private.PrivateClass.GetString14(), new object[] { targetIds.Length, (ushort)255 });
                return;
            }

            RoomRPCRequest request = new RoomRPCRequest();
            request.roomId = roomId;
            request.targets = target;
            request.senderId = sender;
            request.targetIdsLen = (ushort)targetIds.Length;
            for (ushort forIdx = 0; forIdx < request.targetIdsLen; ++forIdx)
            {
                request.targetIds[forIdx] = targetIds[forIdx];
            }
            request.data = new Binary(data);

            if (request.Size() > (long)SettingsBase.GetCurrentServerSettings().RpcSendLimitBytesPerFrame)
            {
                MunLogger.MRSEXT_LOG_ERR(Private.PrivateClass.GetString16(), new object[] { request.Size(), SettingsBase.GetCurrentServerSettings().RpcSendLimitBytesPerFrame });
                return;
            }

            if (isBuffered)
            {
                if (reliable)
                {
                    if (sequence)
                    {
                        sendBufferQue_RT.Add(request);
                    }
                    else
                    {
                        sendBufferQue_RF.Add(request);
                    }
                }
                else if (sequence)
                {
                    sendBufferQue_NT.Add(request);
                }
                else
                {
                    sendBufferQue_RF.Add(request);
                }
            }
            else
            {
                MunClientSessionToRoomServer.Send_Room_RPC(reliable, sequence, ref request);
            }
        }

        /// <summary>
        /// The overload used by the buffer-based senders: dataLen limits the Binary to the bytes
        /// actually written into the mrs.Buffer, and a different message is logged when the size
        /// limit is exceeded.
        /// </summary>
        private void EnqueueRpcRequest(bool isBuffered, byte target, int sender, int[] targetIds, byte[] data, int dataLen, bool reliable, bool sequence)
        {
            if ((ushort)targetIds.Length > 255)
            {
                MunLogger.MRSEXT_LOG_ERR(Private.PrivateClass.GetString14(), new object[] { targetIds.Length, (ushort)255 });
                return;
            }

            RoomRPCRequest request = new RoomRPCRequest();
            request.roomId = roomId;
            request.targets = target;
            request.senderId = sender;
            request.targetIdsLen = (ushort)targetIds.Length;
            for (ushort forIdx = 0; forIdx < request.targetIdsLen; ++forIdx)
            {
                request.targetIds[forIdx] = targetIds[forIdx];
            }
            request.data = new Binary(data, dataLen);

            if (request.Size() > (long)SettingsBase.GetCurrentServerSettings().RpcSendLimitBytesPerFrame)
            {
                MunLogger.MRSEXT_LOG_ERR(Private.PrivateClass.GetString17(), new object[] { request.Size(), SettingsBase.GetCurrentServerSettings().RpcSendLimitBytesPerFrame });
                return;
            }

            if (isBuffered)
            {
                if (reliable)
                {
                    if (sequence)
                    {
                        sendBufferQue_RT.Add(request);
                    }
                    else
                    {
                        sendBufferQue_RF.Add(request);
                    }
                }
                else if (sequence)
                {
                    sendBufferQue_NT.Add(request);
                }
                else
                {
                    sendBufferQue_RF.Add(request);
                }
            }
            else
            {
                MunClientSessionToRoomServer.Send_Room_RPC(reliable, sequence, ref request);
            }
        }

        /// <summary>
        /// Drains the queues in a fixed order and stops at the first that returns false, so later
        /// queues wait for a following call. A true result means all four queues were emptied in
        /// this call.
        /// </summary>
        protected internal bool FlushRpcQueues()
        {
            if (!MergedRpcSend(ref this.sendBufferQue_RT, true, true))
            {
                return false;
            }

            if (!MergedRpcSend(ref this.sendBufferQue_RF, true, false))
            {
                return false;
            }

            if (!MergedRpcSend(ref this.sendBufferQue_NT, false, true))
            {
                return false;
            }

            return MergedRpcSend(ref this.sendBufferQue_NF, false, false);
        }

        /// <summary>
        /// Sends at most one batch per call. It returns false when it stopped early, leaving the
        /// unsent tail in the queue, and true once the queue is empty. Example with a 1000-byte
        /// limit and three 400-byte requests: the first two total 800, the third would make 1200,
        /// so the first two go as one buffer and false is returned; the next call sends the third
        /// and returns true.
        /// </summary>
        private bool MergedRpcSend(ref List<RoomRPCRequest> sendBufferQue, bool reliable, bool sequence)
        {
            if (0 == sendBufferQue.Count)
            {
                return true;
            }

            // The batch is always the head of the queue, taken in order, which is what lets the
            // removal loops below drop exactly the sent entries.
            ushort targetBufferLen = 0;
            long sendBufferTotalSize = 0;
            RoomRPCRequest[] targetBuffer = new RoomRPCRequest[255];

            for (int forIdx = 0; forIdx < sendBufferQue.Count; ++forIdx)
            {
                // 送信 Data Size が 最大値を超えた場合はそこで送信
                if (sendBufferTotalSize + sendBufferQue[forIdx].Size() > (long)SettingsBase.GetCurrentServerSettings().RpcSendLimitBytesPerFrame)
                {
                    // A single request over the limit at the head goes out on its own.
                    if (0 == targetBufferLen)
                    {
                        // With nothing collected yet, the head request is over the limit on its
                        // own, so it is sent unbatched with Send_Room_RPC and removed.
                        RoomRPCRequest single = sendBufferQue[forIdx];
                        MunClientSessionToRoomServer.Send_Room_RPC(reliable, sequence, ref single);
                        sendBufferQue.RemoveAt(forIdx);
                        return false;
                    }

                    // The requests collected so far fit within the limit, so they go out as one
                    // buffer request.
                    RoomRPCBufferRequest merged = new RoomRPCBufferRequest(targetBuffer, targetBufferLen);
                    {
                        MunClientSessionToRoomServer.Send_Room_RPCBuffer(reliable, sequence, ref merged);
                    }

                    // 送信分を削除する
                    for (int removeIdx = targetBufferLen - 1; 0 <= removeIdx; --removeIdx)
                    {
                        // Removing from index len-1 down to 0 drops the first len entries; for len
                        // 2, index 1 goes first, then index 0, so no removal shifts an entry that
                        // has yet to be removed.
                        sendBufferQue.RemoveAt(removeIdx);
                    }

                    targetBufferLen = 0;
                    sendBufferTotalSize = 0;
                    return false;
                }

                targetBuffer[targetBufferLen++] = sendBufferQue[forIdx];
                sendBufferTotalSize += sendBufferQue[forIdx].Size();
                // A batch is capped at 255 requests, the size of targetBuffer; at that count it is
                // sent even if the byte limit has not been reached.
                if (255 <= targetBufferLen)
                {
                    RoomRPCBufferRequest merged = new RoomRPCBufferRequest(targetBuffer, targetBufferLen);
                    {
                        MunClientSessionToRoomServer.Send_Room_RPCBuffer(reliable, sequence, ref merged);
                    }

                    // 送信分を削除する
                    for (int removeIdx = targetBufferLen - 1; 0 <= removeIdx; --removeIdx)
                    {
                        sendBufferQue.RemoveAt(removeIdx);
                    }

                    targetBufferLen = 0;
                    sendBufferTotalSize = 0;
                    return false;
                }
            }

            // 最大バッファ数分は溜まってない、余ったやつを送る
            if (0 < targetBuffer.Length)
            {
                // Reached only when every queued request fitted in one batch, so targetBufferLen
                // equals the starting queue count here.
                RoomRPCBufferRequest merged = new RoomRPCBufferRequest(targetBuffer, targetBufferLen);
                {
                    MunClientSessionToRoomServer.Send_Room_RPCBuffer(reliable, sequence, ref merged);
                }
            }

            // Safe to clear because every entry has just been sent in the batch above.
            sendBufferQue.Clear();

            return true;
        }

        /// <summary>
        /// The payload is: transfer type byte, view id, value count, each value packed by
        /// ValueSerializer, then encoded as a trailing Binary. OnRoomRpcResponse reads it back in
        /// the same order and calls OnBinaryRpc.
        /// </summary>
        protected internal void SendRpc(bool isBuffered, bool reliable, bool sequence, int viewId, PelnoTia.NormerelTargets target, int[] targetPlayers, object[] parameters, byte[] encoded)
        {
            byte sendTarget = 0;
            int sendSender = 0;
            int[] sendTargetIds = null;

            // All, Others and their Buffered forms map to the same routing values here: target 0
            // with the local player as sender. The ViaServer forms send sender 0, Host sends
            // target 2 with no ids, and LimitedPlayer sends target 2 with the given ids. Any other
            // value leaves sendTargetIds null. Whether the request is queued is decided by
            // isBuffered alone.
            switch (target)
            {
                case PelnoTia.NormerelTargets.All:
                case PelnoTia.NormerelTargets.Others:
                case PelnoTia.NormerelTargets.AllBuffered:
                case PelnoTia.NormerelTargets.OthersBuffered:
                    sendTarget = 0;
                    sendSender = AlneTec.NormerelNetwork.player.ID;
                    sendTargetIds = new int[0];
                    break;
                case PelnoTia.NormerelTargets.AllViaServer:
                case PelnoTia.NormerelTargets.AllBufferedViaServer:
                    sendTarget = 0;
                    sendSender = 0;
                    sendTargetIds = new int[0];
                    break;
                case PelnoTia.NormerelTargets.Host:
                    sendTarget = 2;
                    sendSender = AlneTec.NormerelNetwork.player.ID;
                    sendTargetIds = new int[0];
                    break;
                case PelnoTia.NormerelTargets.LimitedPlayer:
                    sendTarget = 2;
                    sendSender = AlneTec.NormerelNetwork.player.ID;
                    sendTargetIds = targetPlayers;
                    break;
                default:
                    break;
            }

            // Any failed write returns silently, so nothing is sent and the caller is not told.
            using (mrs.Buffer buffer = new mrs.Buffer(0))
            {
                if (false == buffer.WriteUInt8((byte)ROOM_TRANS_TYPE.ROOM_TRANS_VOICE))
                {
                    return;
                }
                if (false == buffer.WriteInt32(viewId))
                {
                    return;
                }
                if (false == buffer.WriteInt32(parameters.Length))
                {
                    return;
                }
                mrs.Buffer packBuffer = buffer;
                foreach (Union param in ValueSerializer.PackValues(ref parameters))
                {
                    if (false == param.Pack(ref packBuffer))
                    {
                        return;
                    }
                }

                // encoded is appended after the packed values, which is why the receiver unpacks
                // the values first and the Binary last.
                Binary data = new Binary(encoded);
                if (false == data.Pack(ref packBuffer))
                {
                    return;
                }

                this.EnqueueRpcRequest(
                    isBuffered: isBuffered,
                    target: sendTarget,
                    sender: sendSender,
                    targetIds: sendTargetIds,
                    data: buffer.GetData(),
                    dataLen: (int)buffer.GetDataLen(),
                    reliable: reliable,
                    sequence: sequence
                );
            }
        }

        /// <summary>
        /// The payload is: transfer type byte, method number byte, value count, then the packed
        /// values; OnRoomRpcResponse decodes it and calls OnRpcWithArgs with the method number.
        /// </summary>
        protected internal void SendRpcWithArgs(bool isBuffered, bool reliable, bool sequence, PelnoTia.NormerelTargets target, int[] targetPlayers, byte methodNum, params object[] parameters)
        {
            byte sendTarget = 0;
            int sendSender = 0;
            int[] sendTargetIds = null;

            switch (target)
            {
                case PelnoTia.NormerelTargets.All:
                case PelnoTia.NormerelTargets.Others:
                case PelnoTia.NormerelTargets.AllBuffered:
                case PelnoTia.NormerelTargets.OthersBuffered:
                    sendTarget = 0;
                    sendSender = AlneTec.NormerelNetwork.player.ID;
                    sendTargetIds = new int[0];
                    break;
                case PelnoTia.NormerelTargets.AllViaServer:
                case PelnoTia.NormerelTargets.AllBufferedViaServer:
                    sendTarget = 0;
                    sendSender = 0;
                    sendTargetIds = new int[0];
                    break;
                case PelnoTia.NormerelTargets.Host:
                    sendTarget = 2;
                    sendSender = AlneTec.NormerelNetwork.player.ID;
                    sendTargetIds = new int[0];
                    break;
                case PelnoTia.NormerelTargets.LimitedPlayer:
                    sendTarget = 2;
                    sendSender = AlneTec.NormerelNetwork.player.ID;
                    sendTargetIds = targetPlayers;
                    break;
                default:
                    break;
            }

            using (mrs.Buffer buffer = new mrs.Buffer(0))
            {
                if (false == buffer.WriteUInt8((byte)ROOM_TRANS_TYPE.ROOM_TRANS_RPC))
                {
                    return;
                }
                if (false == buffer.WriteUInt8(methodNum))
                {
                    return;
                }
                if (false == buffer.WriteInt32(parameters.Length))
                {
                    return;
                }
                mrs.Buffer packBuffer = buffer;
                foreach (Union param in ValueSerializer.PackValues(ref parameters))
                {
                    if (false == param.Pack(ref packBuffer))
                    {
                        return;
                    }
                }
                
                {
                    // Uses the length-limited overload so only the bytes written to the buffer are
                    // sent.
                    this.EnqueueRpcRequest(
                        isBuffered: isBuffered,
                        target: sendTarget,
                        sender: sendSender,
                        targetIds: sendTargetIds,
                        data: packBuffer.GetData(),
                        dataLen: (int)packBuffer.GetDataLen(),
                        reliable: reliable,
                        sequence: sequence
                    );
                }
            }
        }

        /// <summary>
        /// Same payload as SendRpcWithArgs but always target 2, exactly one target id and a
        /// caller-given sender id, with no mapping from a NormerelTargets value.
        /// </summary>
        protected internal void SendTargetedRpc(bool isBuffered, bool reliable, bool sequence, int senderId, int targetId, byte methodNum, params object[] parameters)
        {
            using (mrs.Buffer buffer = new mrs.Buffer(0))
            {
                if (false == buffer.WriteUInt8((byte)ROOM_TRANS_TYPE.ROOM_TRANS_RPC))
                {
                    return;
                }
                if (false == buffer.WriteUInt8(methodNum))
                {
                    return;
                }
                if (false == buffer.WriteInt32(parameters.Length))
                {
                    return;
                }
                mrs.Buffer packBuffer = buffer;
                foreach (Union param in ValueSerializer.PackValues(ref parameters))
                {
                    if (false == param.Pack(ref packBuffer))
                    {
                        return;
                    }
                }

                this.EnqueueRpcRequest(
                    isBuffered: isBuffered,
                    target: (byte)2,
                    sender: senderId,
                    targetIds: new int[] { targetId },
                    data: packBuffer.GetData(),
                    dataLen: (int)packBuffer.GetDataLen(),
                    reliable: reliable,
                    sequence: sequence
                );
            }
        }

        /// <summary>
        /// The payload is: transfer type byte, senderId, the time stamp, the level prefix, the
        /// entry count, then each entry as an int32 and a byte array. It goes through
        /// EnqueueStreamRequest, so the stream size limit applies.
        /// </summary>
        protected internal void SendHashtableRpc(bool isBuffered, bool reliable, bool sequence, int senderId, PelnoTia.NormerelTargets target, int[] targetPlayers, Hashtable ht)
        {
            byte sendTarget = 0;
            int sendSender = 0;
            int[] sendTargetIds = null;

            switch (target)
            {
                case PelnoTia.NormerelTargets.All:
                case PelnoTia.NormerelTargets.Others:
                case PelnoTia.NormerelTargets.AllBuffered:
                case PelnoTia.NormerelTargets.OthersBuffered:
                    sendTarget = 0;
                    sendSender = AlneTec.NormerelNetwork.player.ID;
                    sendTargetIds = new int[0];
                    break;
                case PelnoTia.NormerelTargets.AllViaServer:
                case PelnoTia.NormerelTargets.AllBufferedViaServer:
                    sendTarget = 0;
                    sendSender = 0;
                    sendTargetIds = new int[0];
                    break;
                case PelnoTia.NormerelTargets.Host:
                    sendTarget = 2;
                    sendSender = AlneTec.NormerelNetwork.player.ID;
                    sendTargetIds = new int[0];
                    break;
                case PelnoTia.NormerelTargets.LimitedPlayer:
                    sendTarget = 2;
                    sendSender = AlneTec.NormerelNetwork.player.ID;
                    sendTargetIds = targetPlayers;
                    break;
                default:
                    break;
            }

            using (mrs.Buffer buffer = new mrs.Buffer(0))
            {
                if (false == buffer.WriteUInt8((byte)ROOM_TRANS_TYPE.ROOM_TRANS_STREAM))
                {
                    return;
                }
                if (false == buffer.WriteInt32(senderId))
                {
                    return;
                }
                // Unboxing needs the exact boxed type: TimeStamp must hold an int and LevelPrefix
                // a short, or the cast throws InvalidCastException; a missing key gives null from
                // the Hashtable, and unboxing null throws NullReferenceException.
                if (false == buffer.WriteInt32((int)ht[SerializeCode.TimeStamp]))
                {
                    return;
                }
                if (false == buffer.WriteInt16((short)ht[SerializeCode.LevelPrefix]))
                {
                    return;
                }
                // The two header entries are counted in ht.Count but not sent as entries, so a
                // table with the two headers and entries under keys 2 and 3 has Count 4 and writes
                // 2.
                if (false == buffer.WriteInt32(ht.Count - 2))
                {
                    return;
                }
                for (int forIdx = 2; forIdx < ht.Count; ++forIdx) // [0],[1]はスキャン対象外
                {
                    // Entries are looked up by short keys 2 up to Count-1 and each must be an
                    // object[] whose first item is a boxed int and second a byte[]; a gap in the
                    // keys gives null and throws.
                    object[] args = (object[])ht[(short)forIdx];
                    if (false == buffer.WriteInt32((int)args[0]))
                    {
                        return;
                    }
                    if (false == buffer.Write((byte[])args[1]))
                    {
                        return;
                    }
                }

                // The whole GetData() array is passed with no length, unlike the RPC senders that
                // pass GetDataLen().
                this.EnqueueStreamRequest(
                    isBuffered: isBuffered,
                    target: sendTarget,
                    sender: sendSender,
                    targetIds: sendTargetIds,
                    data: buffer.GetData(),
                    reliable: reliable,
                    sequence: sequence
                );
            }
        }

        /// <summary>
        /// Defaults to target 0 with the local player as sender. Key 246 in the parameters, read as
        /// a boxed byte, switches to sender 0 for ReceiverGroup.All, and to target 2 with sender 0
        /// for Host. The payload is the event code, the pair count and the packed pairs.
        /// </summary>
        protected internal bool SendEventToGroup(bool isBuffered, byte eventCode, Dictionary<byte, object> parameter, bool reliable, bool sequence)
        {
            byte sendTarget = 0;
            int sendSender = AlneTec.NormerelNetwork.player.ID;
            int[] sendTargetIds = new int[0];

            if (null != parameter && parameter.ContainsKey((byte)246))
            {
                switch ((ReceiverGroup)(byte)parameter[(byte)246])
                {
                    case ReceiverGroup.All:
                        sendSender = 0;
                        break;
                    case ReceiverGroup.Host:
                        sendTarget = 2;
                        sendSender = 0;
                        break;
                    default:
                        break;
                }
            }
            // A null parameter dictionary sends a count of 0 and no pairs rather than failing.
            KeyValue[] keyValues = (null == parameter) ? new KeyValue[0] : ParameterPacker.HashTableToKeyValues(ref parameter);
            using (mrs.Buffer buffer = new mrs.Buffer(0))
            {
                if (false == buffer.WriteUInt8(eventCode))
                {
                    return false;
                }

                if (false == buffer.WriteInt32(keyValues.Length))
                {
                    return false;
                }

                mrs.Buffer packBuffer = buffer;
                foreach (KeyValue param in keyValues)
                {
                    if (false == param.Pack(ref packBuffer))
                    {
                        return false;
                    }
                }

                this.EnqueueRpcRequest(
                    isBuffered: isBuffered,
                    target: sendTarget,
                    sender: sendSender,
                    targetIds: sendTargetIds,
                    data: buffer.GetData(),
                    dataLen: (int)buffer.GetDataLen(),
                    reliable: reliable,
                    sequence: sequence
                );
            }

            // True means the payload was built and handed on; EnqueueRpcRequest may still drop it
            // for too many targets or an oversized request without telling this method.
            return true;
        }

        /// <summary>
        /// Always target 2 with the single given player id and the local player as sender; the
        /// payload layout is the same as SendEventToGroup.
        /// </summary>
        protected internal bool SendEventToPlayer(bool isBuffered, int target, byte eventCode, Dictionary<byte, object> parameter, bool reliable, bool sequence)
        {
            byte sendTarget = 2;
            int sendSender = AlneTec.NormerelNetwork.player.ID;
            int[] sendTargetIds = new int[] { target };

            KeyValue[] keyValues = (null == parameter) ? new KeyValue[0] : ParameterPacker.HashTableToKeyValues(ref parameter);
            using (mrs.Buffer buffer = new mrs.Buffer(0))
            {
                if (false == buffer.WriteUInt8(eventCode))
                {
                    return false;
                }

                if (false == buffer.WriteInt32(keyValues.Length))
                {
                    return false;
                }

                mrs.Buffer packBuffer = buffer;
                foreach (KeyValue param in keyValues)
                {
                    if (false == param.Pack(ref packBuffer))
                    {
                        return false;
                    }
                }

                // Uses the overload without dataLen, so the whole GetData() array becomes the
                // request data.
                this.EnqueueRpcRequest(
                    isBuffered: isBuffered,
                    target: sendTarget,
                    sender: sendSender,
                    targetIds: sendTargetIds,
                    data: buffer.GetData(),
                    reliable: reliable,
                    sequence: sequence
                );
            }
            return true;
        }

        /// <summary>
        /// Builds a code 254 message with only the leaving player's id under key 254.
        /// </summary>
        protected internal void OnPlayerLeft(mun.STREAM.PlayerInfo player)
        {
            MessageData messageData = new MessageData();
            messageData.Code = 254;
            messageData.Parameters = new Dictionary<byte, object>();
            messageData.Parameters.Add((byte)254, player.id);
            this.OnMessageReceived(messageData);
        }

        /// <summary>
        /// Records the current level so a later ResumeOrRejoin for the same level does nothing,
        /// prepares the room connection for disconnect, then asks the master server to leave; the
        /// reply goes to OnRoomLeaveResponse.
        /// </summary>
        protected internal void LeaveRoom()
        {
            this.lastLoadedLevel = UnityEngine.Application.loadedLevelName;
            MunClientSessionToRoomServer.PrepareTrustedDisconnect();

            MunClientSessionToProxyServer.Send_Master_Room_Leave(true, true);
        }

        /// <summary>
        /// Sets Code254 before dropping the room connection, which is what makes ResumeOrRejoin
        /// resume the session rather than leave the room.
        /// </summary>
        protected internal void DisconnectForLevelLoad()
        {
            this.lobbyOrRoomAction = ResultCodes.Code254;

            //----------------------------------
            // Room切断
            MunClientSessionToRoomServer.Disconnect();
        }

        /// <summary>
        /// A result of zero or more closes the resolver connection and opens the proxy over TCP at
        /// the returned address. A failed proxy connect only notifies behaviours and leaves
        /// connectionState unchanged. A negative result logs and goes through OnConnectionFailed.
        /// </summary>
        public void OnResolvedTcpAddress(ref ResolverResolveTcpAddressResponse response)
        {
            if (0 <= response.result)
            {

                // ResolverServer切断
                MunClientSessionToResolverServer.Disconnect();

                // ProxyServerの接続開始
                if (!MunClientSessionToProxyServer.Connect(Mrs.MrsConnectionType.TCP, response.proxyAddressInfo.address.text, response.proxyAddressInfo.port))
                {
                    // Master接続に失敗しました
                    MultiplayerPeer.NotifyAllBehaviours(PelnoTia.NormerelNetworkingMessage.OnConnectToServerFailed, new object[] { PelnoTia.DisconnectCause.ExceptionOnConnect });
                }
            }
            else
            {
                MunLogger.MRSEXT_LOG_ERR(Private.PrivateClass.GetString18(), new object[0]);
                // Resolver名前解決に失敗しました
                this.OnConnectionFailed(PelnoTia.DisconnectCause.ExceptionOnConnect);
            }

            return;
        }

        /// <summary>
        /// Same steps as OnResolvedTcpAddress, opening the proxy over UDP instead.
        /// </summary>
        public void OnResolvedUdpAddress(ref ResolverResolveUdpAddressResponse response)
        {
            if (0 <= response.result)
            {

                // ResolverServer切断
                MunClientSessionToResolverServer.Disconnect();

                // ProxyServerの接続開始
                if (!MunClientSessionToProxyServer.Connect(Mrs.MrsConnectionType.UDP, response.proxyAddressInfo.address.text, response.proxyAddressInfo.port))
                {
                    // Master接続に失敗しました
                    MultiplayerPeer.NotifyAllBehaviours(PelnoTia.NormerelNetworkingMessage.OnConnectToServerFailed, new object[] { PelnoTia.DisconnectCause.ExceptionOnConnect });
                }
            }
            else
            {
                MunLogger.MRSEXT_LOG_ERR(Private.PrivateClass.GetString18(), new object[0]);
                // Resolver名前解決に失敗しました
                this.OnConnectionFailed(PelnoTia.DisconnectCause.ExceptionOnConnect);
            }

            return;
        }

        /// <summary>
        /// Success moves straight to the master check with the uid the proxy assigned. Result -103
        /// first sends behaviours the auth server's raw text through OnCustomAuthenticationFailed,
        /// then fails the connection; any other negative result just fails it.
        /// </summary>
        public void OnProxyCheckResponse(ref ProxyCheckResponse response)
        {
            if (0 <= response.result)
            {
                this.SendMasterCheck(response.clientUid);
            }
            else if (response.result == -103)
            {
                // Custom認可に失敗しました
                MunLogger.MRSEXT_LOG_ERR(Private.PrivateClass.GetString19(), new object[0]);
                MultiplayerPeer.NotifyAllBehaviours(PelnoTia.NormerelNetworkingMessage.OnCustomAuthenticationFailed, new object[] { response.authServerRawData.text });
                this.OnConnectionFailed(PelnoTia.DisconnectCause.ExceptionOnConnect);
            }
            else
            {
                MunLogger.MRSEXT_LOG_ERR(Private.PrivateClass.GetString20(), new object[0]);
                // Master接続に失敗しました
                this.OnConnectionFailed(PelnoTia.DisconnectCause.ExceptionOnConnect);
            }

            return;
        }

        /// <summary>
        /// On success the status change is reported, then OnMasterChecked stores the client uid and
        /// may start a lobby join, and only then are the returned lobby entries reported.
        /// </summary>
        public void OnMasterCheckResponse(ref MasterCheckResponse response)
        {
            if (0 <= response.result)
            {

                this.OnStatusChanged(StatusCode.Connect);
                this.OnMasterChecked(response.clientUid);

                for (int forIdx = 0; forIdx < response.lobbyInfoLen; ++forIdx)
                {
                    this.ReportLobbyInfo(response.lobbyInfo[forIdx], false);
                }

            }
            else
            {
                MunLogger.MRSEXT_LOG_ERR(response.msg.text, new object[0]);

                // Result -101 is reported as MaxConnectionReached and every other failure as
                // DisconnectByServer; neither path calls OnConnectionClosed or changes
                // connectionState.
                if (response.result == -101)
                {
                    // Master接続できない場合は OnConnectToServerFailed
                    MultiplayerPeer.NotifyAllBehaviours(PelnoTia.NormerelNetworkingMessage.OnConnectToServerFailed, new object[] { PelnoTia.DisconnectCause.MaxConnectionReached });
                }
                else
                {
                    MultiplayerPeer.NotifyAllBehaviours(PelnoTia.NormerelNetworkingMessage.OnConnectToServerFailed, new object[] { PelnoTia.DisconnectCause.DisconnectByServer });
                }
            }

            return;
        }

        /// <summary>
        /// On success the room list is reported before OnLobbyJoined, so the list is in place when
        /// behaviours hear about the join; a failure is reported as method 227 with result -1.
        /// </summary>
        public void OnLobbyForceJoinResponse(ref MasterLobbyForceJoinResponse response)
        {
            if (0 <= response.result)
            {
                this.ReportRoomList(response.roomInfo, (uint)response.roomInfoLen);
                this.OnLobbyJoined();
            }
            else
            {
                short errorCode = -1;

                MunLogger.MRSEXT_LOG_ERR(Private.PrivateClass.GetString21(), new object[] { response.result });
                SendCommand(227, errorCode);

            }

            return;
        }

        /// <summary>
        /// Any nonzero isRemove counts as a removal.
        /// </summary>
        public void OnLobbyUpdateResponse(ref MasterLobbyUpdateResponse response)
        {
            bool isRemove = !(0 == response.isRemove);
            ReportLobbyInfo(response.lobbyInfo, isRemove);
        }

        /// <summary>
        /// On success Code227 is recorded before connecting to the room server, so the later login
        /// reply is reported under it. On failure, server result -403 maps to 32766; other results
        /// are logged and sent as -1. Both are sent with method code 227.
        /// </summary>
        public void OnRoomCreateResponse(ref MasterRoomCreateResponse response)
        {
            if (0 <= response.result)
            {
                this.lobbyOrRoomAction = ResultCodes.Code227;

                MunClientSessionToRoomServer.Connect(this.connectionType, response.roomAddressInfo.address.text, response.roomAddressInfo.port);
            }
            else
            {
                short errorCode = -1;

                if (response.result == -403)
                {
                    errorCode = 32766;
                }
                else
                {
                    MunLogger.MRSEXT_LOG_WARNING(Private.PrivateClass.GetString22(), new object[] { response.result });
                }
                SendCommand(227, errorCode);
            }

            return;
        }

        /// <summary>
        /// Records Code226 on success like a normal join; every failure is logged and sent as -1
        /// under method code 227.
        /// </summary>
        public void OnRoomForceJoinResponse(ref MasterRoomForceJoinResponse response)
        {
            if (0 <= response.result)
            {
                this.lobbyOrRoomAction = ResultCodes.Code226;

                MunClientSessionToRoomServer.Connect(this.connectionType, response.roomAddressInfo.address.text, response.roomAddressInfo.port);
            }
            else
            {
                short errorCode = -1;
                MunLogger.MRSEXT_LOG_WARNING(Private.PrivateClass.GetString23(), new object[] { response.result });
                SendCommand(227, errorCode);
            }

            return;
        }

        /// <summary>
        /// Failures map specific server results to fixed codes sent under method 226: -406 gives
        /// 32764, -402 gives 32759, -201 gives 32765, and any other result is logged and sent as
        /// -1.
        /// </summary>
        public void OnRoomJoinResponse(ref MasterRoomJoinResponse response)
        {
            if (0 <= response.result)
            {
                this.lobbyOrRoomAction = ResultCodes.Code226;

                MunClientSessionToRoomServer.Connect(this.connectionType, response.roomAddressInfo.address.text, response.roomAddressInfo.port);
            }
            else
            {
                short errorCode = -1;

                if (response.result == -406)
                {
                    errorCode = 32764;
                }
                else if (response.result == -402)
                {
                    errorCode = 32759;
                }
                else if (response.result == -201)
                {
                    errorCode = 32765;
                }
                else
                {
                    MunLogger.MRSEXT_LOG_WARNING(Private.PrivateClass.GetString24(), new object[] { response.result });
                }

                SendCommand(226, errorCode);
            }

            return;
        }

        /// <summary>
        /// Records Code225 on success. On failure the server's own message is logged when
        /// non-empty; -405 maps to 32760, any other result is logged again and sent as -1, all
        /// under method code 225.
        /// </summary>
        public void OnRandomJoinResponse(ref MasterRoomRandomJoinResponse response)
        {
            if (0 <= response.result)
            {
                this.lobbyOrRoomAction = ResultCodes.Code225;

                MunClientSessionToRoomServer.Connect(this.connectionType, response.roomAddressInfo.address.text, response.roomAddressInfo.port);
            }
            else
            {
                if (0 < response.msg.text.Length)
                {
                    MunLogger.MRSEXT_LOG_WARNING(response.msg.text, new object[0]);
                }

                short errorCode = -1;

                if (response.result == -405)
                {
                    errorCode = 32760;
                }
                else
                {
                    MunLogger.MRSEXT_LOG_WARNING(Private.PrivateClass.GetString25(), new object[] { response.result });
                }
                SendCommand(225, errorCode);
            }

            return;
        }

        /// <summary>
        /// On success this reports the room's removal from the list, passes method 254 with result
        /// 0 to SendMrsMethods, drops the room connection through DisconnectForLevelLoad and then
        /// reports the returned room list. A failure is logged and sent as method 227 with -1.
        /// </summary>
        public void OnRoomLeaveResponse(ref MasterRoomLeaveResponse response)
        {
            if (0 <= response.result)
            {
                // Without a current room there is no name to report, so the whole success path,
                // including the disconnect and room list, is skipped.
                if (AlneTec.NormerelNetwork.room == null)
                {
                    return;
                }

                {
                    MessageData messageData = new MessageData();
                    messageData.Code = 229;
                    messageData.Parameters = new Dictionary<byte, object>();

                    {
                        Hashtable flag = new Hashtable();
                        Hashtable summaryRoomInfo = new Hashtable();
                        summaryRoomInfo.Add((byte)251, true);

                        flag.Add(AlneTec.NormerelNetwork.room.name, summaryRoomInfo);
                        messageData.Parameters.Add((byte)222, flag);
                    }
                    this.OnMessageReceived(messageData);
                }

                {
                    MrsMethods methods = new MrsMethods();
                    methods.SetCode((byte)254);
                    methods.SetResult((short)0);
                    this.SendMrsMethods(methods);
                }
                // Puts lobbyOrRoomAction at Code254, so a later ResumeOrRejoin resumes the session
                // rather than leaving again.
                DisconnectForLevelLoad();

                this.ReportRoomList(response.roomInfo, (uint)response.roomInfoLen);
            }
            else
            {
                short errorCode = -1;

                MunLogger.MRSEXT_LOG_WARNING(Private.PrivateClass.GetString26(), new object[] { response.result });
                SendCommand(227, errorCode);

            }

            return;
        }

        /// <summary>
        /// The max player, visibility, openness and host id updates are reported under the same
        /// byte keys that ReportRoomList uses for those room fields.
        /// </summary>
        public void OnMaxPlayersUpdated(ref MasterRoomUpdateMaxPlayersResponse response)
        {
            Hashtable param = new Hashtable();
            param.Add((byte)255, response.maxPlayers);
            this.NotifyRoomParameters(param);
        }

        public void OnIsVisibleUpdated(ref MasterRoomUpdateIsVisibleResponse response)
        {
            Hashtable param = new Hashtable();
            param.Add((byte)254, !(0 == response.isVisible));
            this.NotifyRoomParameters(param);
        }

        public void OnIsOpenUpdated(ref MasterRoomUpdateIsOpenResponse response)
        {
            Hashtable param = new Hashtable();
            param.Add((byte)253, !(0 == response.isOpen));
            this.NotifyRoomParameters(param);
        }

        public void OnRoomParametersUpdated(ref MasterRoomUpdateRoomParametersResponse response)
        {
            this.NotifyRoomParameters(ParameterPacker.KeyValuesToHashTable(ref response.roomParameters, response.roomParametersLen));
        }

        public void OnRoomUpdated(ref MasterRoomUpdateResponse response)
        {
            this.ReportRoomInfo(response.roomInfo, !(0 == response.isRemove));
        }

        /// <summary>
        /// Builds two parallel arrays indexed like the reply's player list and returns them as
        /// method code 222 with result 0.
        /// </summary>
        public void OnSearchPlayersResponse(ref MasterSearchPlayersResponse response)
        {
            bool[] isOnlines = new bool[response.playerInfoLen];
            string[] roomNames = new string[response.playerInfoLen];

            for (int forIdx = 0; forIdx < response.playerInfoLen; ++forIdx)
            {
                SearchedPlayerInfo playerInfo = response.playerInfo[forIdx];

                // Only the exact value 1 counts as online; any other value gives false.
                isOnlines[forIdx] = (1 == playerInfo.isOnline);
                roomNames[forIdx] = playerInfo.roomName.text;
            }

            MrsMethods methods = new MrsMethods();
            methods.SetCode((byte)222);
            methods.SetResult((short)0);
            methods.GetParameters()[ParamKeys.IsOnlines] = isOnlines;
            methods.GetParameters()[ParamKeys.RoomNames] = roomNames;

            this.SendMrsMethods(methods);
        }

        /// <summary>
        /// The three statistics counts are reported as a code 226 message.
        /// </summary>
        public void OnStatsUpdated(ref MasterStatsUpdateResponse response)
        {
            MessageData messageData = new MessageData();
            messageData.Code = 226;
            messageData.Parameters = new Dictionary<byte, object>();
            // ロビー入室数
            messageData.Parameters.Add((byte)227, response.statsInfo.playerCountInLobby);
            // ルーム作成数
            messageData.Parameters.Add((byte)228, response.statsInfo.roomCount);
            // ルーム入室数
            messageData.Parameters.Add((byte)229, response.statsInfo.playerCountInRoom);

            this.OnMessageReceived(messageData);
        }

        /// <summary>
        /// Success enters the room; failure is logged and reported with -1 under the code that
        /// lobbyOrRoomAction holds, so a failed login after a random join comes back under the
        /// random join's code.
        /// </summary>
        public void OnRoomLoginResponse(ref RoomLoginPlayerResponse response)
        {
            if (0 <= response.result)
            {
                this.OnRoomEntered(response.roomInfo, response.roomId, response.playerId);

            }
            else
            {
                short errorCode = -1;

                MunLogger.MRSEXT_LOG_ERR(Private.PrivateClass.GetString27(), new object[] { response.result });
                SendCommand((byte)lobbyOrRoomAction, errorCode);
            }
            return;
        }

        /// <summary>
        /// A join updates the host id before reporting the new player, in the same order as
        /// OnRoomEntered.
        /// </summary>
        public void OnPlayerJoinedRoom(ref RoomJoinedPlayerResponse response)
        {
            this.OnRoomInfo(response.roomInfo);
            this.OnPlayerInfo(response.playerInfo);
        }

        /// <summary>
        /// Ignored when there is no current room, so a leave that arrives after this client left
        /// the room changes nothing.
        /// </summary>
        public void OnPlayerLeftRoom(ref RoomLeftPlayerResponse response)
        {
            if ( AlneTec.NormerelNetwork.room == null )
            {
                return;
            }
            this.OnRoomInfo(response.roomInfo);
            this.OnPlayerLeft(response.playerInfo);
        }

        public void OnHostIdUpdated(ref RoomUpdateHostIdResponse response)
        {
            Hashtable param = new Hashtable();
            param.Add((byte)248, response.hostId);
            this.NotifyRoomParameters(param);
        }

        /// <summary>
        /// Used as a cheap bound before allocating arrays from counts read off the wire: a count
        /// can never exceed the payload's byte length. For example, a 20-byte payload claiming
        /// 1,000,000 values is rejected, while 0 is accepted and gives an empty array.
        /// </summary>
        private static bool IsValidCount(int count, int available)
        {
            return 0 <= count && count <= available;
        }

        /// <summary>
        /// Copies the payload into an mrs.Buffer and reads the leading type byte. Stream, RPC and
        /// voice payloads go to their callbacks, code 250 becomes a bare method result, and any
        /// other first byte is read as a key-value message.
        /// </summary>
        public void OnRoomRpcResponse(ref RoomRPCResponse response)
        {
            using (mrs.Buffer buffer = new mrs.Buffer(0))
            {
                // A failed copy drops the whole payload without any callback.
                if (false == buffer.Write(response.data.data, (uint)response.data.data.Length))
                {
                    return;
                }

                mrs.Buffer dataBuffer = buffer;
                byte memberCode = dataBuffer.ReadUInt8();
                switch (memberCode)
                {
                    case (byte)ROOM_TRANS_TYPE.ROOM_TRANS_STREAM:
                        {
                            // The header is read as int32, int32, int16 and an int32 entry count;
                            // each entry then holds its own value count and packed values, and is
                            // dispatched separately.
                            int senderId = dataBuffer.ReadInt32();
                            int viewId = dataBuffer.ReadInt32();
                            short rpc_name = dataBuffer.ReadInt16();
                            int mergeLen = dataBuffer.ReadInt32();
                            // A count over the payload size returns at once, so entries already
                            // dispatched in an earlier iteration stay delivered while the rest are
                            // skipped.
                            if (!IsValidCount(mergeLen, response.data.data.Length))
                            {
                                return;
                            }

                            for (int mergeIdx = 0; mergeIdx < mergeLen; ++mergeIdx)
                            {
                                int parameterLen = dataBuffer.ReadInt32();
                                if (!IsValidCount(parameterLen, response.data.data.Length))
                                {
                                    return;
                                }
                                Union[] parameters = new Union[parameterLen];
                                for (int parameterIdx = 0; parameterIdx < parameterLen; ++parameterIdx)
                                {
                                    parameters[parameterIdx] = new Union();
                                    if (false == parameters[parameterIdx].Unpack(ref dataBuffer))
                                    {
                                        break;
                                    }
                                }

                                // A sender id that no known player matches is still delivered,
                                // with a null sender.
                                if (NetworkCore.Peer.GetPlayerById(senderId) != null)
                                {
                                    this.OnRemoteCall(ValueSerializer.UnpackValues(ref parameters), NetworkCore.Peer.GetPlayerById(senderId), viewId, rpc_name);
                                }
                                else
                                {
                                    this.OnRemoteCall(ValueSerializer.UnpackValues(ref parameters), null, viewId, rpc_name);
                                }
                            }
                        }
                        break;
                    // Mirror of SendRpcWithArgs: method number byte, value count, then the values,
                    // passed to OnRpcWithArgs.
                    case (byte)ROOM_TRANS_TYPE.ROOM_TRANS_RPC:
                        {
                            byte method = dataBuffer.ReadUInt8();
                            int parameterLen = dataBuffer.ReadInt32();
                            if (!IsValidCount(parameterLen, response.data.data.Length))
                            {
                                break;
                            }
                            Union[] parameters = new Union[parameterLen];
                            for (int parameterIdx = 0; parameterIdx < parameterLen; ++parameterIdx)
                            {
                                parameters[parameterIdx] = new Union();
                                if (false == parameters[parameterIdx].Unpack(ref dataBuffer))
                                {
                                    break;
                                }
                            }

                            object[] inArgs = ValueSerializer.UnpackValues(ref parameters);

                            this.OnRpcWithArgs(method, inArgs);
                        }
                        break;
                    // Mirror of SendRpc: view id, value count, the values, then a trailing Binary
                    // whose bytes go to OnBinaryRpc along with the unpacked values.
                    case (byte)ROOM_TRANS_TYPE.ROOM_TRANS_VOICE:
                        {
                            int viewId = dataBuffer.ReadInt32();
                            int parameterLen = dataBuffer.ReadInt32();
                            if (!IsValidCount(parameterLen, response.data.data.Length))
                            {
                                break;
                            }

                            Union[] parameters = new Union[parameterLen];
                            for (int parameterIdx = 0; parameterIdx < parameterLen; ++parameterIdx)
                            {
                                parameters[parameterIdx] = new Union();
                                if (false == parameters[parameterIdx].Unpack(ref dataBuffer))
                                {
                                    break;
                                }
                            }

                            object[] inArgs = ValueSerializer.UnpackValues(ref parameters);

                            // If the trailing Binary cannot be unpacked, OnBinaryRpc is not
                            // called, even though the values before it were read.
                            Binary binary = new Binary();
                            if (false == binary.Unpack(ref dataBuffer))
                            {
                                break;
                            }
                            byte[] optData = binary.data;

                            this.OnBinaryRpc(viewId, inArgs, optData);
                        }
                        break;
                    default:
                        {
                            // Code 250 carries no further data; it is passed on as a method result
                            // with only that code set.
                            if (memberCode == 250)
                            {
                                MrsMethods methods = new MrsMethods();
                                methods.SetCode(memberCode);
                                this.SendMrsMethods(methods);
                            }
                            else
                            {
                                MessageData messageData = new MessageData();
                                // Any other first byte is taken as an event code, followed by a
                                // pair count and the pairs themselves.
                                int keyValueLen = dataBuffer.ReadInt32();
                                if (!IsValidCount(keyValueLen, response.data.data.Length))
                                {
                                    break;
                                }
                                KeyValue[] keyValue = new KeyValue[keyValueLen];
                                for (int cnt = 0; cnt < keyValueLen; ++cnt)
                                {
                                    keyValue[cnt] = new KeyValue();
                                    if (false == keyValue[cnt].Unpack(ref dataBuffer))
                                    {
                                        break;
                                    }
                                }
                                messageData.Parameters = ParameterPacker.KeyValuesToDictionary(ref keyValue);

                                // The message code is taken from the pair under key 244, which
                                // must hold a boxed byte; without that key Code keeps its default.
                                foreach (KeyValuePair<byte, object> keyPair in messageData.Parameters)
                                {
                                    if (keyPair.Key == 244)
                                    {
                                        messageData.Code = (byte)keyPair.Value;
                                    }
                                }

                                this.OnMessageReceived(messageData);
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Each buffered response is handled in order exactly as if it had arrived on its own.
        /// </summary>
        public void OnRoomRpcBufferResponse(ref RoomRPCBufferResponse response)
        {
            for (ushort forIdx = 0; forIdx < response.roomRPCBufferLen; ++forIdx)
            {
                this.OnRoomRpcResponse(ref response.roomRPCBuffer[forIdx]);
            }
        }

        /// <summary>
        /// Only the host acts on the request; other clients return at once. Position and rotation
        /// arrive as raw bytes and are read as three and four 4-byte floats.
        /// </summary>
        public void OnInstantiateSceneObject(ref RoomServerSVC_InstantiateSceneObjectRequest request)
        {
            if (!AlneTec.NormerelNetwork.isHost)
            {
                return;
            }

            string prefabName = request.prefabName.text;
            UnityEngine.Vector3 position = new UnityEngine.Vector3();
            using (mrs.Buffer positionBuf = new mrs.Buffer(0))
            {
                // A payload shorter than 12 bytes for position or 16 for rotation makes a read
                // fail, and the method returns without creating anything.
                if (false == positionBuf.Write(request.position.data.data))
                {
                    return;
                }

                float[] work = new float[3];
                for ( int forIndex = 0; forIndex < 3; ++forIndex )
                {
                    byte[] src = new byte[4];
                    if ( false == positionBuf.Read(src, 4) )
                    {
                        return;
                    }

                    // BitConverter reads in the machine's own byte order, so the sender must write
                    // the floats in that order too.
                    work[forIndex] = BitConverter.ToSingle( src, 0 );
                    src = null;
                }

                position.x = work[0];
                position.y = work[1];
                position.z = work[2];
            }

            UnityEngine.Quaternion rotation = new UnityEngine.Quaternion();
            using ( mrs.Buffer rotationBuf = new mrs.Buffer(0) )
            {
                if ( false == rotationBuf.Write(request.rotation.data.data) )
                {
                    return;
                }

                float[] work = new float[4];
                for ( int forIndex = 0; forIndex < 4; ++forIndex )
                {
                    byte[] src = new byte[4];
                    if ( false == rotationBuf.Read(src, 4) )
                    {
                        return;
                    }

                    work[forIndex] = BitConverter.ToSingle( src, 0 );
                    src = null;
                }

                rotation.x = work[0];
                rotation.y = work[1];
                rotation.z = work[2];
                rotation.w = work[3];
            }

            // The object is created with group 0 and no extra data.
            AlneTec.NormerelNetwork.InstantiateSceneObject(prefabName, position, rotation, 0, null);
        }

        /// <summary>
        /// Host only, like OnInstantiateSceneObject; the view is looked up by id and passed to
        /// Destroy.
        /// </summary>
        public void OnDestroySceneObject(ref RoomServerSVC_DestroySceneObjectRequest request)
        {
            if (!AlneTec.NormerelNetwork.isHost)
            {
                return;
            }

            AlneTec.NormerelView target = AlneTec.NormerelView.Find(request.viewId);
            AlneTec.NormerelNetwork.Destroy(target);
        }

        /// <summary>
        /// Unlike room payloads, this one has no type byte and no method byte: it starts directly
        /// with the value count.
        /// </summary>
        public void OnServerRpcRequest(ref RoomServerSVC_RPCRequest request)
        {
            using (mrs.Buffer dataBuffer = new mrs.Buffer(0))
            {
                if (false == dataBuffer.Write(request.data.data))
                {
                    return;
                }

                // Always 0, so OnRpcWithArgs cannot tell one server call from another by method
                // number; only the values differ.
                byte method = 0;
                int parameterLen = dataBuffer.ReadInt32();
                if (!IsValidCount(parameterLen, request.data.data.Length))
                {
                    return;
                }
                mrs.Buffer data = dataBuffer;
                Union[] parameters = new Union[parameterLen];
                for (int parameterIdx = 0; parameterIdx < parameterLen; ++parameterIdx)
                {
                    parameters[parameterIdx] = new Union();
                    if (false == parameters[parameterIdx].Unpack(ref data))
                    {
                        // Here a failed unpack drops the whole call, whereas the room payload
                        // readers stop unpacking and still dispatch.
                        return;
                    }
                }

                object[] inArgs = ValueSerializer.UnpackValues(ref parameters);

                this.OnRpcWithArgs(method, inArgs);
            }
        }
    }
}
