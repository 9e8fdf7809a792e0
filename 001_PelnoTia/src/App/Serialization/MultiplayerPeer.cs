/*
 * Runs the client side of a room-based multiplayer session: it tracks the connection state, the
 * joined room, the players, the lobbies and the network views. Server traffic arrives through
 * three overrides that the base client calls: HandleResponse for request results,
 * HandleStatusChange for connection changes and HandleEvent for room events. Outgoing work flows
 * the other way. RPCs, ownership and instantiate events, interest-group changes and the per-frame
 * view streams are packed here and handed to base send methods or OpRaiseEvent. Game code is told
 * about changes through NotifyAllBehaviours, which broadcasts a message name to every object that
 * carries a PelnoTia.MonoBehaviour. EnterRoom builds the room after a successful create or join,
 * and ResetRoomState tears that room state down again on leave or disconnect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelnoTia;
using PelnoTia.Definitions;
using PelnoTia.Extensions;
using UnityEngine;
using Hashtable = System.Collections.Hashtable;
using DictionaryEntry = System.Collections.DictionaryEntry;
using Debug = UnityEngine.Debug;
using NormerelView = AlneTec.NormerelView;
using NormerelNetwork = AlneTec.NormerelNetwork;
using NormerelNetworkSub = AlneTec.NormerelNetworkSub;
using OwnershipOption = AlneTec.OwnershipOption;
using CompressedStream = AlneTec.CompressedStream;

namespace App.Serialization {
    /// <summary>
    /// Network peer that keeps the session state shared by all the handlers below. PlayerList,
    /// RoomList and the two group sets are replaced wholesale on reset, so callers should re-read
    /// them rather than hold references.
    /// </summary>
    internal class MultiplayerPeer : mun.MunClient {
        protected internal const string SceneParameterKey = "curScn";
        /// <summary>
        /// Set before a connect attempt. The first Connect status clears it and raises
        /// OnConnectedToNormerel. A failure status that arrives while it is still set is reported
        /// as OnConnectToServerFailed instead of OnConnectionFail.
        /// </summary>
        public bool PendingConnectNotify;
        /// <summary>
        /// Set by response 229 and consumed by CompleteLobbyLeave on response 228, so OnLeftLobby
        /// is raised at most once for each leave.
        /// </summary>
        public bool LobbyLeavePending;
        /// <summary>
        /// Set by TransferHost and cleared only by ResetRoomState.
        /// </summary>
        public bool HostChangedLocally;
        protected internal bool AutoJoinEnabled;
        protected internal short LevelPrefix;
        /// <summary>
        /// Lobby statistics keyed by the lobby name and kind formatted together. Event 224 creates
        /// it lazily and copies its values into LobbyList after every change.
        /// </summary>
        protected internal Dictionary<string, LobbyData> LobbyDataByKey;
        /// <summary>
        /// Holds the last connect, join or auth request. Connect and join requests sent while on
        /// the self server do not replace it.
        /// </summary>
        private ConnectRequest CurrentRequest;
        /// <summary>
        /// Kind of the request last sent. HandleResponse reads it only to decide whether a 250
        /// response also raises OnCreatedRoom.
        /// </summary>
        private PendingOperation CurrentOperation;
        /// <summary>
        /// Set when a name change happens while the state is Joining, or when the local id is not
        /// yet positive. EnterRoom replays SyncPlayerName while it is set.
        /// </summary>
        protected bool DeferredNameSync;
        /// <summary>
        /// Names passed to the running player search. Response 222 pairs its result arrays with
        /// these names by index.
        /// </summary>
        private string[] SearchNames;
        internal IMunPrefabPool PrefabPool;
        private PeerState State;
        private Room JoinedRoom;
        private bool SearchInProgress;
        /// <summary>
        /// Environment.TickCount taken when the last search finished, forced to be non-zero so that
        /// 0 can mean no search has finished yet.
        /// </summary>
        private int SearchTick;
        /// <summary>
        /// RPCs sent with a buffered target, kept so they can be replayed to each player who joins
        /// later. The list is created on first use.
        /// </summary>
        protected List<BufferedRpc> BufferedRpcs;
        protected InitDataStore InitData;
        protected ViewRegistry Views;
        /// <summary>
        /// Last id handed out by ConnectToServer to scene views whose viewID was still 0.
        /// </summary>
        protected int ViewIdCounter;
        internal long LastSyncTime;
        internal int PendingSyncCount;
        /// <summary>
        /// Instantiate data for each live object. SendObjectInits resends it to joining players
        /// with the object's current transform.
        /// </summary>
        protected Dictionary<GameObject, Hashtable> ObjectInitData;
        /// <summary>
        /// Scene-object instantiate tables. The host resends them to joiners, and
        /// RemoveInstantiated removes them by instantiation id.
        /// </summary>
        protected List<Hashtable> PendingSceneObjects;
        private string AuthToken;
        private ServerConnection CurrentServer;
        private string UserId;
        private string RegionCode;
        private bool IsInLobby;
        private LobbyInfo CurrentLobby;
        private int ServerPlayerCount;
        private int ServerRoomCount;
        private int ServerLimit;
        private NormerelPlayer LocalPlayer;
        private bool IsReconnecting;
        public Dictionary<string, RoomData> RoomList = new Dictionary<string, RoomData>();
        /// <summary>
        /// This array is never resized in place. AddOrReplacePlayer and RemovePlayer each build a
        /// new array.
        /// </summary>
        public NormerelPlayer[] PlayerList = new NormerelPlayer[0];
        /// <summary>
        /// Shared with every RPC dispatch so that method lookups per type can be reused between
        /// calls.
        /// </summary>
        private Dictionary<Type, List<System.Reflection.MethodInfo>> RpcMethodCache = new Dictionary<Type, List<System.Reflection.MethodInfo>>();
        protected internal List<LobbyData> LobbyList = new List<LobbyData>();
        /// <summary>
        /// Interest groups this client receives. Group 0 is never filtered, so views in group 0
        /// always pass the checks made against this set.
        /// </summary>
        protected HashSet<int> ActiveGroups = new HashSet<int>();
        /// <summary>
        /// Groups whose outgoing view messages, RPCs and streams are suppressed.
        /// </summary>
        protected HashSet<int> BlockedGroups = new HashSet<int>();
        private string LocalPlayerName = string.Empty;

        /// <summary>
        /// SetPlayerName ignores a null or empty name, so in that case LocalPlayerName stays empty.
        /// </summary>
        public MultiplayerPeer(string playerName) {
            this.SetPlayerName(playerName);
        }

        /// <summary>
        /// When true, InstantiateFromEvent keeps each loaded prefab in PrefabCache so that
        /// Resources.Load runs once per name.
        /// </summary>
        public static bool CacheResources = true;
        public static Dictionary<string, GameObject> PrefabCache { get { return NetworkCore.ResourceCache; } }
        /// <summary>
        /// Stream bundles for each send channel, keyed by view group. SendObjectStreams fills all
        /// four and clears them within one call, so they are empty between calls.
        /// </summary>
        private static Dictionary<int, Hashtable> ReliableEncryptedBundles = new Dictionary<int, Hashtable>();
        private static Dictionary<int, Hashtable> UnreliableEncryptedBundles = new Dictionary<int, Hashtable>();
        private static Dictionary<int, Hashtable> ReliableBundles = new Dictionary<int, Hashtable>();
        private static Dictionary<int, Hashtable> UnreliableBundles = new Dictionary<int, Hashtable>();

        protected internal string GetAuthToken() {
            return AuthToken;
        }

        protected internal void SetAuthToken(string token) {
            AuthToken = token;
        }

        protected internal ServerConnection GetCurrentServer() {
            return CurrentServer;
        }

        private void SetCurrentServer(ServerConnection server) {
            CurrentServer = server;
        }

        /// <summary>
        /// Combines the game version and the internal version through a format string.
        /// ConnectToServer sends the result as the client version.
        /// </summary>
        protected internal string BuildVersionString() {
            return string.Format(Private.PrivateClass.O(), NormerelNetwork.gameVersion, NormerelNetwork.internalMUNVersion);
        }

        public int[] GetActiveGroups() {
            return ActiveGroups.ToArray();
        }

        public int[] GetBlockedGroups() {
            return BlockedGroups.ToArray();
        }

        public string GetUserId() {
            return UserId;
        }

        protected internal void SetUserId(string userId) {
            UserId = userId;
        }

        public string GetRegionCode() {
            return RegionCode;
        }

        internal void SetRegionCode(string regionCode) {
            RegionCode = regionCode;
        }

        public PeerState GetPeerState() {
            return State;
        }

        /// <summary>
        /// Logs the old and the new state when they differ, and logs a single line when the state
        /// is already the target. It raises no callbacks.
        /// </summary>
        internal void ChangePeerState(PeerState newState) {
            if (State != newState) {
                Debug.Log(Private.PrivateClass.o() + State.ToString() + Private.PrivateClass.P());
                State = newState;
                Debug.Log(Private.PrivateClass.p() + State.ToString() + Private.PrivateClass.P());
            } else {
                Debug.Log(Private.PrivateClass.Q() + State.ToString() + Private.PrivateClass.P());
            }
        }

        public bool GetIsInLobby() {
            return IsInLobby;
        }

        protected internal void SetIsInLobby(bool inLobby) {
            IsInLobby = inLobby;
        }

        public LobbyInfo GetCurrentLobby() {
            return CurrentLobby;
        }

        public void SetCurrentLobby(LobbyInfo lobby) {
            CurrentLobby = lobby;
        }

        public int GetServerPlayerCount() {
            return ServerPlayerCount;
        }

        internal void SetServerPlayerCount(int count) {
            ServerPlayerCount = count;
        }

        public int GetServerRoomCount() {
            return ServerRoomCount;
        }

        internal void SetServerRoomCount(int count) {
            ServerRoomCount = count;
        }

        public int GetServerLimit() {
            return ServerLimit;
        }

        internal void SetServerLimit(int limit) {
            ServerLimit = limit;
        }

        public string GetPlayerName() {
            return LocalPlayerName;
        }

        /// <summary>
        /// A null, empty or unchanged name is ignored. Otherwise the local player object is renamed
        /// and, while inside a room, the name is pushed to the server through SyncPlayerName.
        /// </summary>
        public void SetPlayerName(string playerName) {
            if (string.IsNullOrEmpty(playerName) || playerName.Equals(LocalPlayerName)) {
                return;
            }
            if (this.GetLocalPlayer() != null) {
                this.GetLocalPlayer().name = playerName;
            }
            LocalPlayerName = playerName;
            if (this.GetCurrentRoom() != null) {
                this.SyncPlayerName();
            }
        }

        /// <summary>
        /// Returns null unless the room is flagged as holding the local client, so a room left
        /// behind after leaving is not reported.
        /// </summary>
        public Room GetCurrentRoom() {
            if (JoinedRoom != null && JoinedRoom.isLocalClientInside) {
                return JoinedRoom;
            }
            return null;
        }

        private void SetCurrentRoom(Room room) {
            JoinedRoom = room;
        }

        /// <summary>
        /// Offline play treats the local player as host. Online it returns 0 when no room is
        /// joined, and ChangeHost reads 0 as no host known yet.
        /// </summary>
        public int GetHostId() {
            if (NormerelNetwork.offline) {
                return this.GetLocalPlayer().ID;
            }
            return this.GetCurrentRoom() != null ? this.GetCurrentRoom().hostId : 0;
        }

        private void SetHostId(int hostId) {
            if (this.GetCurrentRoom() != null) {
                this.GetCurrentRoom().hostId = hostId;
            }
        }

        public NormerelPlayer GetLocalPlayer() {
            return LocalPlayer;
        }

        internal void SetLocalPlayer(NormerelPlayer player) {
            LocalPlayer = player;
        }

        public bool GetIsReconnecting() {
            return IsReconnecting;
        }

        public void SetIsReconnecting(bool reconnecting) {
            IsReconnecting = reconnecting;
        }

        /// <summary>
        /// Returns a time only after a search has finished and while no search runs. For example, a
        /// search that finished at tick 5000, read at tick 5300, gives 300. A search in flight, or
        /// no search ever, gives 0.
        /// </summary>
        protected internal int GetSearchElapsedMs() {
            return !SearchInProgress && SearchTick != 0 ? Environment.TickCount - SearchTick : 0;
        }

        /// <summary>
        /// Reuses an existing peer component only when NetworkingPeer.m_IsCreated is set. A stale
        /// host object is destroyed and the scan goes on. When none is kept, a new hidden
        /// GameObject is made. The local player always starts with id -1 and is put into
        /// PlayerList, and SetLocalPlayerId later gives it the server id.
        /// </summary>
        public static NetworkingPeer CreatePeer(string playerName) {
            GameObject host = null;
            NetworkingPeer peer = null;
            // FindObjectsOfTypeAll also returns inactive objects, so a hidden host from an earlier
            // call is found here.
            foreach (UnityEngine.Object found in Resources.FindObjectsOfTypeAll(typeof(GameObject))) {
                GameObject candidate = (GameObject)found;
                peer = candidate.GetComponent<NetworkingPeer>();
                if (peer != null) {
                    if (NetworkingPeer.m_IsCreated) {
                        host = candidate;
                        break;
                    }
                    UnityEngine.Object.Destroy(candidate);
                    peer = null;
                }
            }
            if (peer == null) {
                host = new GameObject(Private.PrivateClass.q());
                peer = host.AddComponent<NetworkingPeer>();
            }
            peer.SetPlayerName(playerName);
            peer.SetLocalPlayer(new NormerelPlayer(true, -1, peer.GetPlayerName()));
            peer.AddOrReplacePlayer(peer.GetLocalPlayer().ID, peer.GetLocalPlayer());
            host.hideFlags = HideFlags.HideInHierarchy;
            return peer;
        }

        /// <summary>
        /// Replaces the first entry with a matching id, or appends a new one. For example, with ids
        /// {-1, 2}, adding id 2 replaces the second slot and adding id 5 gives {-1, 2, 5}.
        /// </summary>
        private void AddOrReplacePlayer(int playerId, NormerelPlayer player) {
            if (PlayerList == null || PlayerList.Length == 0) {
                PlayerList = new NormerelPlayer[] { player };
                return;
            }
            for (int i = 0; i < PlayerList.Length; i++) {
                if (PlayerList[i].ID == playerId) {
                    PlayerList[i] = player;
                    return;
                }
            }
            PlayerList = PlayerList.Concat(new NormerelPlayer[] { player }).ToArray();
        }

        public void LogMessage(DebugLevel level, string message) {
        }

        public NormerelPlayer GetPlayerById(int playerId) {
            return this.FindPlayer(playerId);
        }

        /// <summary>
        /// Dispatches server responses by their code. A result of 0 means success, and every
        /// failure branch returns before any state changes.
        /// </summary>
        public override void HandleResponse(mun.MrsMethods response) {
            switch (response.GetCode()) {
            // A failed 230 response ends the connection.
            case 230:
                if (response.GetResult() != 0) {
                    this.ChangePeerState(PeerState.Disconnecting);
                    this.Disconnect();
                }
                break;
            case 227:
                if (response.GetResult() != 0) {
                    NotifyAllBehaviours(NormerelNetworkingMessage.OnCreateRoomFailed, response.GetResult(), response.GetMessage());
                    return;
                }
                // A created room is entered here only on the test or self server. Other hosting
                // types give no room for this response.
                if (this.GetCurrentServer() == ServerConnection.TestServer || this.GetCurrentServer() == ServerConnection.SelfServer) {
                    this.EnterRoom(response);
                }
                break;
            case 226:
                if (response.GetResult() != 0) {
                    NotifyAllBehaviours(NormerelNetworkingMessage.OnJoinRoomFailed, response.GetResult(), response.GetMessage());
                    return;
                }
                this.EnterRoom(response);
                break;
            // Random join: after entering the room, the chosen room name is kept in CurrentRequest
            // and the region code is set to the default server address, or to the configured
            // self-server address on self hosting. Other hosting types are reported as a
            // random-join failure with result -1.
            case 225:
                if (response.GetResult() != 0) {
                    NotifyAllBehaviours(NormerelNetworkingMessage.OnNormerelRandomJoinFailed, response.GetResult(), response.GetMessage());
                    return;
                }
                this.EnterRoom(response);
                if (NormerelNetworkSettings.NormerelServerSettings.HostType == ServerSettings.MunHostingOption.MunTestServer
                    || NormerelNetworkSettings.NormerelServerSettings.HostType == ServerSettings.MunHostingOption.SelfServer) {
                    string roomUrl = string.Empty;
                    response.GetMrsOriginalParameters<string>(ParamKeys.RoomName, ref roomUrl);
                    CurrentRequest.RoomName = roomUrl;
                    string address;
                    ushort port;
                    NetworkCore.GetDefaultServerAddress(out address, out port);
                    this.SetRegionCode(NormerelNetworkSettings.NormerelServerSettings.HostType != ServerSettings.MunHostingOption.SelfServer
                        ? address
                        : NormerelNetworkSettings.NormerelServerSettings.SelfServerAddress);
                } else {
                    string reason = Private.PrivateClass.R() + NormerelNetworkSettings.NormerelServerSettings.HostType.ToString() + Private.PrivateClass.P();
                    NotifyAllBehaviours(NormerelNetworkingMessage.OnNormerelRandomJoinFailed, -1, reason);
                }
                break;
            case 229:
                // Responses 229 and 228 form the two halves of leaving a lobby. The first arms the
                // notice, and the second returns to Authenticated and fires it.
                LobbyLeavePending = true;
                break;
            case 228:
                this.ChangePeerState(PeerState.Authenticated);
                CompleteLobbyLeave();
                break;
            case 254:
                this.ChangePeerState(PeerState.LeavingRoom);
                this.LeaveRoom();
                break;
            case 252:
                break;
            // Both tables are applied with player id 0, so the player table is read as a map from
            // player id to that player's parameters.
            case 251: {
                    Hashtable playerParameters = null;
                    Hashtable roomParameters = null;
                    response.GetMrsOriginalParameters<Hashtable>(ParamKeys.RoomParameters, ref playerParameters);
                    response.GetMrsOriginalParameters<Hashtable>(ParamKeys.PlayerParameters, ref roomParameters);
                    this.ApplyParameters(playerParameters, roomParameters, 0);
                    break;
                }
            case 250:
                // OnCreatedRoom is added only when a create was pending and the local player holds
                // id 1. OnJoinedRoom is raised in every case.
                if (CurrentOperation == PendingOperation.CreateRoom && this.GetLocalPlayer().ID == 1) {
                    NotifyAllBehaviours(NormerelNetworkingMessage.OnCreatedRoom);
                }
                NotifyAllBehaviours(NormerelNetworkingMessage.OnJoinedRoom);
                break;
            case 253:
                break;
            // Search result. The list is rebuilt only when all three arrays are present and equal
            // in length. Otherwise the previous SearchPlayerList stays. The search state is reset
            // either way, and listeners are notified.
            case 222: {
                    bool[] connected = null;
                    response.GetMrsOriginalParameters<bool[]>(ParamKeys.IsOnlines, ref connected);
                    string[] roomNames = null;
                    response.GetMrsOriginalParameters<string[]>(ParamKeys.RoomNames, ref roomNames);
                    if (SearchNames != null && SearchNames.Length != 0
                        && connected != null && connected.Length == SearchNames.Length
                        && roomNames != null && roomNames.Length == SearchNames.Length) {
                        HashSet<SearchPlayerData> results = new HashSet<SearchPlayerData>();
                        for (int i = 0; i < SearchNames.Length; i++) {
                            SearchPlayerData result = new SearchPlayerData();
                            result.playerName = SearchNames[i];
                            result.connect = connected[i];
                            result.roomName = roomNames[i];
                            results.Add(result);
                        }
                        NormerelNetwork.SearchPlayerList = results.ToList();
                    }
                    SearchNames = null;
                    SearchInProgress = false;
                    int tick = Environment.TickCount;
                    // TickCount can be 0, so it is replaced by 1 to keep 0 meaning that no search
                    // has finished.
                    SearchTick = tick != 0 ? tick : 1;
                    NotifyAllBehaviours(NormerelNetworkingMessage.OnUpdatedSearchPlayers);
                    break;
                }
            case 219:
                Debug.LogError(Private.PrivateClass.r());
                break;
            }
        }

        /// <summary>
        /// Updates the peer state from connection status changes and turns them into listener
        /// notifications.
        /// </summary>
        public override void HandleStatusChange(StatusCode status) {
            switch (status) {
            case StatusCode.Connect:
                // The state held while connecting decides which server was reached. Any other
                // state only logs an error, but the pending connect notice still fires.
                switch (this.GetPeerState()) {
                case PeerState.ConnectingToTestServer:
                    this.SetCurrentServer(ServerConnection.TestServer);
                    this.ChangePeerState(PeerState.ConnectedToTestServer);
                    break;
                case PeerState.ConnectingToSelfServer:
                    this.SetCurrentServer(ServerConnection.SelfServer);
                    this.ChangePeerState(PeerState.ConnectedToSelfServer);
                    break;
                default:
                    Debug.LogError(Private.PrivateClass.S());
                    break;
                }
                if (PendingConnectNotify) {
                    PendingConnectNotify = false;
                    NotifyAllBehaviours(NormerelNetworkingMessage.OnConnectedToNormerel);
                }
                break;
            case StatusCode.Disconnect:
                // Room state is reset on disconnect only for the test or self server, and only if
                // the room was not already left and the peer is not freshly created.
                if (this.GetCurrentServer() == ServerConnection.TestServer || this.GetCurrentServer() == ServerConnection.SelfServer) {
                    if (this.GetPeerState() != PeerState.LeavedRoom && this.GetPeerState() != PeerState.PeerCreated) {
                        this.ResetRoomState();
                    }
                }
                this.ChangePeerState(PeerState.PeerCreated);
                NotifyAllBehaviours(NormerelNetworkingMessage.OnDisconnectedFromServer);
                break;
            case StatusCode.Exception:
            case StatusCode.ExceptionOnReceive:
            case StatusCode.TimeoutDisconnect:
            case StatusCode.DisconnectByServer: {
                    // The cast keeps the numeric status value, so the listener receives the same
                    // code as a DisconnectCause.
                    DisconnectCause cause = (DisconnectCause)status;
                    NormerelNetworkingMessage notification = PendingConnectNotify
                        ? NormerelNetworkingMessage.OnConnectToServerFailed
                        : NormerelNetworkingMessage.OnConnectionFail;
                    NotifyAllBehaviours(notification, cause);
                    this.ChangePeerState(PeerState.PeerCreated);
                    this.Disconnect();
                    break;
                }
            // Reached from the server and also from LeaveRoom. It wipes room state, and OnLeftRoom
            // is raised only if a room was actually joined.
            case StatusCode.LeavdRoom:
                this.ChangePeerState(PeerState.LeavedRoom);
                this.ResetRoomState();
                break;
            }
        }

        /// <summary>
        /// Dispatches room events by their code. The sender comes from parameter 254. When that key
        /// is absent, senderId stays -1 and sender stays null, and handlers that need a sender then
        /// ignore the event.
        /// </summary>
        public override void HandleEvent(MessageData message) {
            if (message == null) {
                return;
            }
            int senderId = -1;
            NormerelPlayer sender = null;
            if (message.Parameters.ContainsKey((byte)254)) {
                senderId = (int)message.Parameters[(byte)254];
                sender = this.FindPlayer(senderId);
            }
            switch (message.Code) {
            // Event 230 replaces the whole room list. Event 229 below merges changes, removing
            // rooms flagged as removed and inserting or overwriting the rest.
            case 230: {
                    RoomList = new Dictionary<string, RoomData>();
                    Hashtable rooms = message[222] as Hashtable;
                    if (rooms == null) {
                        break;
                    }
                    foreach (DictionaryEntry entry in rooms) {
                        RoomList[(string)entry.Key] = new RoomData((string)entry.Key, (Hashtable)entry.Value);
                    }
                    NotifyAllBehaviours(NormerelNetworkingMessage.OnReceivedRoomListUpdate);
                    break;
                }
            case 229: {
                    Hashtable rooms = message[222] as Hashtable;
                    if (rooms == null) {
                        break;
                    }
                    foreach (DictionaryEntry entry in rooms) {
                        string roomName = (string)entry.Key;
                        RoomData roomData = new RoomData(roomName, (Hashtable)entry.Value);
                        if (roomData.removedFromList) {
                            RoomList.Remove(roomName);
                        } else {
                            RoomList[roomName] = roomData;
                        }
                    }
                    NotifyAllBehaviours(NormerelNetworkingMessage.OnReceivedRoomListUpdate);
                    break;
                }
            // Server-wide counters. Each one is updated only when its key is present.
            case 226:
                if (message.Parameters.ContainsKey((byte)229)) {
                    this.SetServerLimit((int)message[229]);
                }
                if (message.Parameters.ContainsKey((byte)227)) {
                    this.SetServerPlayerCount((int)message[227]);
                }
                if (message.Parameters.ContainsKey((byte)228)) {
                    this.SetServerRoomCount((int)message[228]);
                }
                break;
            // Player joined. For a newcomer the player is added, and the local init data, scene
            // objects and buffered RPCs are sent to them. A known player only has its parameters
            // refreshed. The host also sends every other player's parameters to the joiner.
            case 255: {
                    Hashtable playerData = (Hashtable)message[249];
                    if (sender == null) {
                        this.AddOrReplacePlayer(senderId, new NormerelPlayer(this.GetLocalPlayer().ID == senderId, senderId, playerData));
                        SendInitialSyncs(senderId);
                        ReplayBufferedRpcs(senderId);
                    } else {
                        sender.UpdateCacheParameters(playerData);
                    }
                    if (NormerelNetwork.isHost) {
                        BroadcastRoomState(senderId);
                    }
                    // When the joiner is the local client, the event carries the ids of everyone
                    // already in the room, and they are added as placeholders.
                    if (senderId == this.GetLocalPlayer().ID) {
                        int[] playerIds = (int[])message[252];
                        this.AddPlayers(playerIds);
                    } else {
                        foreach (NormerelPlayer player in PlayerList) {
                            if (player.ID == senderId) {
                                NotifyAllBehaviours(NormerelNetworkingMessage.OnOtherPlayerConnected, player);
                                break;
                            }
                        }
                    }
                    break;
                }
            case 254:
                this.RemovePlayer(senderId, message);
                break;
            // A target id of 0 means the table holds room parameters. Any other id applies the
            // table to that player.
            case 253: {
                    int targetId = (int)message[253];
                    Hashtable parameters = (Hashtable)message[251];
                    if (targetId == 0) {
                        this.ApplyParameters(null, parameters, 0);
                    } else {
                        this.ApplyParameters(parameters, null, targetId);
                    }
                    break;
                }
            // Lobby statistics. The old entry for this name and kind is always dropped, and a new
            // one is added unless the event marks the lobby as removed. LobbyList is then rebuilt
            // from the dictionary.
            case 224: {
                    if (LobbyDataByKey == null) {
                        LobbyDataByKey = new Dictionary<string, LobbyData>();
                    }
                    string lobbyName = (string)message[213];
                    byte lobbyKind = (byte)message[212];
                    int playerCount = (int)message[229];
                    int roomCount = (int)message[228];
                    bool removed = (bool)message[239];
                    string key = string.Format(Private.PrivateClass.O(), lobbyName, lobbyKind);
                    if (LobbyDataByKey.ContainsKey(key)) {
                        LobbyDataByKey.Remove(key);
                    }
                    if (!removed) {
                        LobbyData lobby = new LobbyData();
                        lobby.Name = lobbyName;
                        lobby.Kind = (LobbyKind)lobbyKind;
                        lobby.PlayerCount = playerCount;
                        lobby.RoomCount = roomCount;
                        LobbyDataByKey.Add(key, lobby);
                    }
                    LobbyList.Clear();
                    foreach (LobbyData lobby in LobbyDataByKey.Values) {
                        LobbyList.Add(lobby);
                    }
                    break;
                }
            // Ownership request. Fixed views ignore it. Request views notify listeners only if the
            // local player is the stated current owner or the host, and then only if the local
            // player owns the view or, as host, sees its owner inactive. Takeover views move to
            // the sender at once when the stated owner is still the actual owner.
            case 209: {
                    Hashtable ownership = (Hashtable)message[245];
                    if (ownership == null) {
                        break;
                    }
                    int viewId = 0;
                    int currentOwnerId = 0;
                    HashtableExt.GetEventData<int>(ownership, OwnershipCode.RequestViewID, ref viewId);
                    HashtableExt.GetEventData<int>(ownership, OwnershipCode.CurrentOwnerID, ref currentOwnerId);
                    NormerelView view = NormerelView.Find(viewId);
                    if (view == null) {
                        break;
                    }
                    switch (view.ownershipTransfer) {
                    case OwnershipOption.Fixed:
                        break;
                    case OwnershipOption.Request:
                        if (currentOwnerId == NormerelNetwork.player.ID || NormerelNetwork.player.isHost) {
                            if (view.ownerId == NormerelNetwork.player.ID || NormerelNetwork.player.isHost && !view.isOwnerActive) {
                                NotifyAllBehaviours(NormerelNetworkingMessage.OnOwnershipRequest, view, sender);
                            }
                        }
                        break;
                    case OwnershipOption.Takeover:
                        if (currentOwnerId == view.ownerId) {
                            view.ownerId = senderId;
                        }
                        break;
                    }
                    break;
                }
            // Ownership transfer is accepted from the view's owner or from the host, or from
            // anyone when the view allows takeover.
            case 210: {
                    Hashtable ownership = (Hashtable)message[245];
                    if (ownership == null) {
                        break;
                    }
                    int viewId = 0;
                    int newOwnerId = 0;
                    HashtableExt.GetEventData<int>(ownership, OwnershipCode.RequestViewID, ref viewId);
                    HashtableExt.GetEventData<int>(ownership, OwnershipCode.NewOwnerID, ref newOwnerId);
                    NormerelView view = NormerelView.Find(viewId);
                    if (view == null || sender == null) {
                        break;
                    }
                    if (view.ownerId == senderId || sender.isHost || view.ownershipTransfer == OwnershipOption.Takeover) {
                        view.ownerId = newOwnerId;
                    }
                    break;
                }
            case 200:
                this.HandleRpc(message[245] as object[], sender);
                break;
            // Stream bundle layout: a timestamp entry, an optional level-prefix entry, then view
            // streams keyed by consecutive short indexes that start at the number of header
            // entries. For example, two headers and three streams give a count of 5 and read keys
            // 2, 3 and 4. Any failure while reading is logged with the event code and drops the
            // rest of the bundle.
            case 201:
            case 206:
                try {
                    int firstIndex = 0;
                    Hashtable bundle = (Hashtable)message[245];
                    int timeStamp = (int)bundle[SerializeCode.TimeStamp];
                    firstIndex++;
                    short prefix = -1;
                    if (bundle.ContainsKey(SerializeCode.LevelPrefix)) {
                        prefix = (short)bundle[SerializeCode.LevelPrefix];
                        firstIndex++;
                    }
                    for (int i = firstIndex; i < bundle.Count; i++) {
                        this.ApplyViewUpdate(bundle[(short)i] as object[], sender, timeStamp, prefix);
                    }
                } catch (Exception e) {
                    Debug.LogError(string.Concat(Private.PrivateClass.s(), message.Code.ToString(), Private.PrivateClass.T(), e.Message));
                }
                break;
            case 202:
                this.InstantiateFromEvent((Hashtable)message[245], sender, null);
                break;
            // A leave request is honored only from the current host.
            case 203:
                if (sender == null || !sender.isHost) {
                    break;
                }
                NormerelNetwork.LeaveRoom();
                break;
            // A player id from 0 upward leads to RemovePlayerObjects, which ignores ids below 1. A
            // negative id goes to NotifyReconnectState instead.
            case 207: {
                    Hashtable data = (Hashtable)message[245];
                    int playerId = (int)data[(byte)0];
                    if (playerId > -1) {
                        this.RemovePlayerObjects(playerId, true);
                    } else {
                        this.NotifyReconnectState(true);
                    }
                    break;
                }
            // When the view is unknown the handler returns at once. A known view's object is
            // removed locally without sending another event.
            case 204: {
                    Hashtable data = (Hashtable)message[245];
                    int viewId = (int)data[(byte)0];
                    if (GetViewRegistry() != null) {
                        NormerelView view = GetViewRegistry().FindView(viewId);
                        if (view == null) {
                            return;
                        }
                        this.RemoveInstantiated(view.gameObject, true);
                    }
                    break;
                }
            // Host change broadcast by TransferHost. Key 1 holds the new host id.
            case 208: {
                    Hashtable data = (Hashtable)message[245];
                    if (JoinedRoom != null) {
                        JoinedRoom.hostId = (int)data[(byte)1];
                    }
                    break;
                }
            // Codes below 200 are user events and go to NetworkCore.Callback with their content
            // and the sender id. Unhandled codes from 200 up are dropped.
            default:
                if (message.Code < 200) {
                    object content = message[245];
                    NetworkCore.Callback.Invoke(message.Code, content, senderId);
                }
                break;
            }
        }

        /// <summary>
        /// Adds a placeholder with an empty name for each id other than the local one. Later
        /// parameter events fill in the names.
        /// </summary>
        private void AddPlayers(int[] playerIds) {
            if (playerIds == null || playerIds.Length == 0) {
                return;
            }
            foreach (int playerId in playerIds) {
                if (this.GetLocalPlayer().ID != playerId) {
                    this.AddOrReplacePlayer(playerId, new NormerelPlayer(false, playerId, string.Empty));
                }
            }
        }

        private void ApplyParameters(Hashtable playerParameters, Hashtable roomParameters, int playerId) {
            if (playerParameters != null && playerParameters.Count > 0) {
                this.ApplyPlayerParameters(playerParameters, playerId);
            }
            if (roomParameters != null && roomParameters.Count > 0) {
                this.ApplyRoomParameters(roomParameters);
            }
        }

        /// <summary>
        /// With a positive id, the table belongs to one known player, and unknown ids are ignored.
        /// Otherwise the table maps each player id to that player's parameters, and the name sits
        /// under key 255. Players not yet known are created from this data. Each update raises
        /// OnNormerelPlayerParametersChanged.
        /// </summary>
        private void ApplyPlayerParameters(Hashtable parameters, int playerId) {
            if (parameters == null || parameters.Count == 0) {
                return;
            }
            if (playerId > 0) {
                NormerelPlayer player = this.FindPlayer(playerId);
                if (player == null) {
                    return;
                }
                Hashtable playerParameters = this.ExtractPlayerParameters(parameters, playerId);
                player.UpdateCacheParameters(playerParameters);
                NotifyAllBehaviours(NormerelNetworkingMessage.OnNormerelPlayerParametersChanged, player, playerParameters);
            } else {
                foreach (DictionaryEntry entry in parameters) {
                    int id = (int)entry.Key;
                    Hashtable playerParameters = (Hashtable)entry.Value;
                    string name = (string)playerParameters[(byte)255];
                    NormerelPlayer player = this.FindPlayer(id);
                    if (player == null) {
                        player = new NormerelPlayer(false, id, name);
                        this.AddOrReplacePlayer(id, player);
                    }
                    player.UpdateCacheParameters(playerParameters);
                    NotifyAllBehaviours(NormerelNetworkingMessage.OnNormerelPlayerParametersChanged, player, playerParameters);
                }
            }
        }

        /// <summary>
        /// Accepts a table either nested by player id or already flat for that player.
        /// </summary>
        private Hashtable ExtractPlayerParameters(Hashtable parameters, int playerId) {
            if (parameters.ContainsKey(playerId)) {
                return (Hashtable)parameters[playerId];
            }
            return parameters;
        }

        /// <summary>
        /// Room parameters are dropped when no room is joined. After they are merged, automatic
        /// scene sync may load the level they name.
        /// </summary>
        private void ApplyRoomParameters(Hashtable parameters) {
            if (this.GetCurrentRoom() == null) {
                return;
            }
            if (parameters == null || parameters.Count == 0) {
                return;
            }
            this.GetCurrentRoom().SetParametersField(parameters);
            NotifyAllBehaviours(NormerelNetworkingMessage.OnNormerelCustomRoomParametersChanged, parameters);
            if (NormerelNetworkSub.GetAutomaticallySyncScene()) {
                NormerelNetworkSub.LoadLevelIfSynced();
            }
        }

        /// <summary>
        /// The name is only sent while the local player has a positive id. A deferred flag set
        /// during Joining stays set until EnterRoom calls this method again.
        /// </summary>
        private void SyncPlayerName() {
            if (this.GetPeerState() == PeerState.Joining) {
                DeferredNameSync = true;
                return;
            }
            if (this.GetLocalPlayer() != null) {
                this.GetLocalPlayer().name = this.GetPlayerName();
                Hashtable parameters = new Hashtable();
                parameters[(byte)255] = this.GetPlayerName();
                if (this.GetLocalPlayer().ID > 0) {
                    base.SendPlayerParameters(this.GetLocalPlayer().ID, parameters, true, true, null, false);
                    DeferredNameSync = false;
                }
            }
        }

        /// <summary>
        /// Falls back to a table that holds only the name under key 255 when no network player
        /// object exists yet.
        /// </summary>
        private Hashtable GetLocalPlayerParameters() {
            if (NormerelNetwork.player != null) {
                return NormerelNetwork.player.allParameters;
            }
            Hashtable parameters = new Hashtable();
            parameters[(byte)255] = this.GetPlayerName();
            return parameters;
        }

        /// <summary>
        /// After SetID, the first list entry with the new id is replaced by the local player
        /// object, for example the placeholder that AddPlayers created from the room's id list.
        /// </summary>
        public void SetLocalPlayerId(int playerId) {
            if (PlayerList != null && this.GetLocalPlayer() != null) {
                this.GetLocalPlayer().SetID(playerId);
                for (int i = 0; i < PlayerList.Length; i++) {
                    if (PlayerList[i].ID == this.GetLocalPlayer().ID) {
                        PlayerList[i] = this.GetLocalPlayer();
                        break;
                    }
                }
            } else {
                Debug.LogError(Private.PrivateClass.t() + playerId.ToString() + Private.PrivateClass.P());
            }
        }

        /// <summary>
        /// Id 0 never matches, so 0 can be passed to mean no player. Null slots are skipped.
        /// </summary>
        protected internal NormerelPlayer FindPlayer(int playerId) {
            if (playerId == 0) {
                return null;
            }
            if (PlayerList == null || PlayerList.Length == 0) {
                return null;
            }
            foreach (NormerelPlayer player in PlayerList) {
                if (player != null && player.ID == playerId) {
                    return player;
                }
            }
            return null;
        }

        /// <summary>
        /// Only non-host clients follow the room's scene. An int value is compared with the scene
        /// index, a string with the scene name, and any other value type throws.
        /// </summary>
        protected internal void LoadSceneIfNeeded(int sceneIndex, string sceneName) {
            if (!NormerelNetworkSub.GetAutomaticallySyncScene()) {
                return;
            }
            if (NormerelNetwork.room == null) {
                return;
            }
            if (NormerelNetwork.isHost) {
                return;
            }
            if (!NormerelNetwork.room.customParameters.ContainsKey(Private.PrivateClass.U())) {
                return;
            }
            object scene = NormerelNetwork.room.customParameters[Private.PrivateClass.U()];
            if (scene is int) {
                if (sceneIndex != (int)scene) {
                    NormerelNetwork.LoadLevel(scene);
                }
            } else if (scene is string) {
                if (sceneName != (string)scene) {
                    NormerelNetwork.LoadLevel(scene);
                }
            } else {
                throw new Exception(Private.PrivateClass.u());
            }
        }

        /// <summary>
        /// Each GameObject is messaged once, even when it has several matching components. The
        /// method name is the enum name. A single parameter is passed unwrapped and anything else
        /// as the array, so NotifyAllBehaviours(m, a) sends a, while (m, a, b) sends {a, b} and (m)
        /// sends an empty array.
        /// </summary>
        public static void NotifyAllBehaviours(NormerelNetworkingMessage message, params object[] parameters) {
            HashSet<GameObject> targets = new HashSet<GameObject>();
            foreach (UnityEngine.Object found in UnityEngine.Object.FindObjectsOfType(typeof(PelnoTia.MonoBehaviour))) {
                targets.Add(((Component)found).gameObject);
            }
            string methodName = message.ToString();
            object argument = parameters == null || parameters.Length != 1 ? parameters : parameters[0];
            foreach (GameObject target in targets) {
                if (target == null) {
                    continue;
                }
                target.SendMessage(methodName, argument, SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>
        /// Attaches the local player's current parameters to the request and clears the pending
        /// operation before sending.
        /// </summary>
        public override bool SendConnectRequest(ConnectRequest request) {
            bool selfServer = this.GetCurrentServer() == ServerConnection.SelfServer;
            request.ToSelfServer = selfServer;
            request.PlayerParameters = GetLocalPlayerParameters();
            CurrentOperation = PendingOperation.None;
            if (!selfServer) {
                CurrentRequest = request;
            }
            return base.SendConnectRequest(request);
        }

        /// <summary>
        /// CreateIfNotExists marks the pending operation as CreateRoom, which later allows
        /// OnCreatedRoom on response 250.
        /// </summary>
        public override bool SendJoinRequest(ConnectRequest request) {
            bool selfServer = this.GetCurrentServer() == ServerConnection.SelfServer;
            request.ToSelfServer = selfServer;
            CurrentOperation = request.CreateIfNotExists ? PendingOperation.CreateRoom : PendingOperation.Join;
            if (!selfServer) {
                CurrentRequest = request;
            }
            return base.SendJoinRequest(request);
        }

        /// <summary>
        /// Only the lobby from the auth request is kept in CurrentRequest.
        /// </summary>
        public override bool SendAuthRequest(AuthRequest request) {
            ConnectRequest connectRequest = new ConnectRequest();
            connectRequest.Lobby = request.Lobby;
            this.CurrentRequest = connectRequest;
            CurrentOperation = PendingOperation.Authenticate;
            return base.SendAuthRequest(request);
        }

        /// <summary>
        /// Targets the room cache entries of event code 200 that belong to the given player.
        /// </summary>
        public void RemoveFromRoomCache(int playerId) {
            SendOptions options = new SendOptions();
            options.CacheMode = EventCaching.RemoveFromRoomCache;
            options.TargetIds = new int[] { playerId };
            ((IOperationSender)this).OpRaiseEvent((byte)200, null, true, options);
        }

        /// <summary>
        /// Only the view's owner or the host may request its removal. Anyone else returns silently.
        /// </summary>
        public void RequestViewRemoval(NormerelView view) {
            if (view.ownerId != this.GetLocalPlayer().ID && !this.GetLocalPlayer().isHost) {
                return;
            }
            this.SendViewRemoval(view);
        }

        public void RemoveViewsInGroup(int group) {
            foreach (KeyValuePair<int, NormerelView> entry in GetViewRegistry().GetViews()) {
                if (entry.Value != null && entry.Value.group == group) {
                    this.SendViewRemoval(entry.Value);
                }
            }
        }

        /// <summary>
        /// Sends the view id under key 0 with cache removal, so the cached entries for this view
        /// are removed as well.
        /// </summary>
        private void SendViewRemoval(NormerelView view) {
            Hashtable data = new Hashtable();
            data[(byte)0] = view.viewID;
            SendOptions options = new SendOptions();
            options.CacheMode = EventCaching.RemoveFromRoomCache;
            ((IOperationSender)this).OpRaiseEvent((byte)200, data, true, options);
        }

        /// <summary>
        /// A second search is refused while one is still pending. The names are kept for matching
        /// the 222 response.
        /// </summary>
        public override bool StartPlayerSearch(string[] playerNames) {
            if (SearchInProgress) {
                return false;
            }
            SearchNames = playerNames;
            SearchInProgress = true;
            return base.StartPlayerSearch(playerNames);
        }

        public void SetLevelPrefix(short prefix) {
            LevelPrefix = prefix;
        }

        /// <summary>
        /// Sends the joiner every other player's custom parameters, then event 250 to the joiner
        /// alone.
        /// </summary>
        protected void BroadcastRoomState(int newPlayerId) {
            foreach (NormerelPlayer player in NormerelNetwork.playerList) {
                if (player.ID != newPlayerId) {
                    ((IOperationSender)this).SendPlayerParametersTo(player.ID, newPlayerId, player.customParameters, true, true, null, false);
                }
            }
            base.SendEventToPlayer(true, newPlayerId, (byte)250, null, true, true);
        }

        /// <summary>
        /// Views in blocked groups and views with id 0 send nothing. For All and AllBuffered
        /// targets the data is also handed to the local view through RouteVoiceData.
        /// </summary>
        internal void SendViewMessage(NormerelView view, NormerelTargets target, int[] playerIds, bool reliable, bool encrypt, object[] data, byte[] payload) {
            if (BlockedGroups.Contains(view.group)) {
                return;
            }
            if (view.viewID == 0) {
                return;
            }
            base.SendRpc(false, reliable, encrypt, view.viewID, target, playerIds, data, payload);
            switch (target) {
            case NormerelTargets.All:
            case NormerelTargets.AllBuffered:
                this.RouteVoiceData(view.viewID, data, payload);
                break;
            }
        }

        /// <summary>
        /// RPC code 0 carries the view id, method name, target and parameters. All and AllBuffered
        /// also run the RPC locally through HandleRpcCode. Every buffered target kind is recorded
        /// so ReplayBufferedRpcs can resend it to later joiners.
        /// </summary>
        internal void SendViewRpc(NormerelView view, string methodName, NormerelTargets target, int[] playerIds, bool reliable, bool encrypt, params object[] parameters) {
            if (BlockedGroups.Contains(view.group)) {
                return;
            }
            if (view.viewID == 0) {
                return;
            }
            byte rpcCode = 0;
            object[] rpcData = new object[] { view.viewID, methodName, (byte)target, parameters };
            base.SendRpcWithArgs(true, reliable, encrypt, target, playerIds, rpcCode, rpcData);
            switch (target) {
            case NormerelTargets.All:
            case NormerelTargets.AllBuffered:
                this.HandleRpcCode(rpcCode, rpcData);
                break;
            }
            switch (target) {
            case NormerelTargets.AllBuffered:
            case NormerelTargets.OthersBuffered:
            case NormerelTargets.AllBufferedViaServer:
                if (BufferedRpcs == null) {
                    BufferedRpcs = new List<BufferedRpc>();
                }
                BufferedRpcs.Add(new BufferedRpc(view.viewID, methodName, reliable, encrypt, parameters));
                break;
            }
        }

        /// <summary>
        /// RPC code 1 carries the view id, method name and parameters, addressed from the local
        /// player to a single player.
        /// </summary>
        internal void SendViewRpcToPlayer(NormerelView view, string methodName, NormerelPlayer target, bool reliable, bool encrypt, params object[] parameters) {
            if (BlockedGroups.Contains(view.group)) {
                return;
            }
            if (view.viewID == 0) {
                return;
            }
            byte rpcCode = 1;
            object[] rpcData = new object[] { view.viewID, methodName, parameters };
            base.SendTargetedRpc(true, reliable, encrypt, NormerelNetwork.player.ID, target.ID, rpcCode, rpcData);
        }

        /// <summary>
        /// Resends every buffered RPC to a player known by id. Entries whose view no longer exists
        /// are skipped but kept in the list.
        /// </summary>
        protected void ReplayBufferedRpcs(int playerId) {
            if (BufferedRpcs == null) {
                return;
            }
            NormerelPlayer player = this.FindPlayer(playerId);
            if (player == null) {
                return;
            }
            foreach (BufferedRpc rpc in BufferedRpcs) {
                NormerelView view = Views.FindView(rpc.ViewId);
                if (view == null) {
                    continue;
                }
                this.SendViewRpcToPlayer(view, rpc.MethodName, player, rpc.Reliable, rpc.Encrypted, rpc.Parameters);
            }
        }

        protected void ClearBufferedRpcs() {
            if (BufferedRpcs != null) {
                BufferedRpcs.Clear();
            }
        }

        /// <summary>
        /// Decodes the four RPC codes built in this class. 0 is a targeted view RPC, 1 a direct
        /// view RPC, 2 object init data from a given player, and 3 a scene object whose first flag
        /// says whether to instantiate it now.
        /// </summary>
        public override void HandleRpcCode(byte code, object[] data) {
            switch (code) {
            case 0: {
                    int viewId = Convert.ToInt32(data[0]);
                    string methodName = Convert.ToString(data[1]);
                    NormerelTargets target = (NormerelTargets)Convert.ToByte(data[2]);
                    object[] parameters = (object[])data[3];
                    NormerelView view = Views.FindView(viewId);
                    if (view != null) {
                        view.OnRPC(methodName, target, parameters);
                    }
                    break;
                }
            case 1: {
                    int viewId = Convert.ToInt32(data[0]);
                    string methodName = Convert.ToString(data[1]);
                    object[] parameters = (object[])data[2];
                    NormerelView view = Views.FindView(viewId);
                    if (view != null) {
                        view.OnRPC(methodName, parameters);
                    }
                    break;
                }
            case 2: {
                    int playerId = Convert.ToInt32(data[0]);
                    Hashtable instantiateData = (Hashtable)data[1];
                    NormerelPlayer player = this.FindPlayer(playerId);
                    if (player != null) {
                        this.InstantiateFromEvent(instantiateData, player, null);
                    }
                    break;
                }
            case 3: {
                    bool instantiate = Convert.ToBoolean(data[0]);
                    Hashtable sceneObject = (Hashtable)data[1];
                    this.AddSceneObject(sceneObject, false);
                    if (instantiate) {
                        this.InstantiateFromEvent(sceneObject, this.GetLocalPlayer(), null);
                    }
                    break;
                }
            }
        }

        public override void RouteVoiceData(int viewId, object[] data, byte[] payload) {
            NormerelView view = Views.FindView(viewId);
            if (view != null) {
                view.OnReceivedVoice(data, payload);
            }
        }

        /// <summary>
        /// Builds the local Room from a successful response. Missing settings default to 255
        /// players, visible and open, and the auto-clean flag is added under key 249. The state
        /// becomes Joined before any players are added. Placeholders must be added before
        /// SetLocalPlayerId so that it can replace the local player's own placeholder.
        /// </summary>
        private void EnterRoom(mun.MrsMethods response) {
            if (response.GetResult() != 0) {
                // Failure is reported through the Switch helper keyed by the response code, and no
                // room is created.
                new Switch(response.GetCode())
                    .ErrorCase(ResultCodes.Code227, new object[] { NormerelNetworkingMessage.OnCreateRoomFailed, response.GetResult(), response.GetMessage() })
                    .ErrorCase(ResultCodes.Code226, new object[] { NormerelNetworkingMessage.OnCreateRoomFailed, response.GetResult(), response.GetMessage() })
                    .ErrorCase(ResultCodes.Code225, new object[] { NormerelNetworkingMessage.OnCreateRoomFailed, response.GetResult(), response.GetMessage() });
                return;
            }
            string[] lobbyParameters = null;
            response.GetMrsOriginalParameters<string[]>(ParamKeys.LobbyParameters, ref lobbyParameters);
            Hashtable roomParameters = new Hashtable();
            response.GetMrsOriginalParameters<Hashtable>(ParamKeys.RoomParameters, ref roomParameters);
            roomParameters.Add((byte)249, NormerelNetwork.autoRemoveInLeftRoom);
            string roomName = response.GetMrsOriginalParameters<string>(ParamKeys.RoomName, string.Empty);
            RoomSettings settings = new RoomSettings();
            settings.maxPlayers = response.GetMrsOriginalParameters<byte>(ParamKeys.MaxPlayers, (byte)255);
            settings.isVisible = response.GetMrsOriginalParameters<bool>(ParamKeys.IsVisible, true);
            settings.isOpen = response.GetMrsOriginalParameters<bool>(ParamKeys.IsOpen, true);
            settings.roomParameters = roomParameters;
            settings.lobbyParameters = lobbyParameters;
            Room room = new Room(roomName, settings);
            room.isLocalClientInside = true;
            this.SetCurrentRoom(room);
            this.ChangePeerState(PeerState.Joined);
            int[] playerIds = null;
            if (response.GetMrsOriginalParameters<int[]>(ParamKeys.PlayerIds, ref playerIds)) {
                this.AddPlayers(playerIds);
            }
            int localPlayerId = -1;
            if (response.GetMrsOriginalParameters<int>(ParamKeys.PlayerId, ref localPlayerId)) {
                this.SetLocalPlayerId(localPlayerId);
            }
            Hashtable playerParameters = null;
            response.GetMrsOriginalParameters<Hashtable>(ParamKeys.PlayerParameters, ref playerParameters);
            this.ApplyParameters(playerParameters, null, 0);
            if (DeferredNameSync) {
                this.SyncPlayerName();
            }
            // Code 227 is the create-room response, so creators get OnCreatedRoom from here as
            // well.
            if (response.GetCode() == 227) {
                NotifyAllBehaviours(NormerelNetworkingMessage.OnCreatedRoom);
            }
        }

        public InitDataStore GetInitData() {
            return InitData;
        }

        public ViewRegistry GetViewRegistry() {
            return Views;
        }

        /// <summary>
        /// Sends event 209 to all players. Receivers apply the rules for the view's ownership
        /// option.
        /// </summary>
        protected internal void RequestOwnership(int viewId, int currentOwnerId) {
            Hashtable data = new Hashtable();
            data[OwnershipCode.RequestViewID] = viewId;
            data[OwnershipCode.CurrentOwnerID] = currentOwnerId;
            SendOptions options = new SendOptions();
            options.TargetGroup = ReceiverGroup.All;
            ((IOperationSender)this).OpRaiseEvent((byte)209, data, true, options);
        }

        /// <summary>
        /// Sends event 210 to all players. Receivers accept it only from the owner or the host, or
        /// when the view allows takeover.
        /// </summary>
        protected internal void TransferOwnership(int viewId, int newOwnerId) {
            Hashtable data = new Hashtable();
            data[OwnershipCode.RequestViewID] = viewId;
            data[OwnershipCode.NewOwnerID] = newOwnerId;
            SendOptions options = new SendOptions();
            options.TargetGroup = ReceiverGroup.All;
            ((IOperationSender)this).OpRaiseEvent((byte)210, data, true, options);
        }

        /// <summary>
        /// Removes the object's init data and scene-object entry first. GetComponentsInChildren
        /// lists the target's own view first, so views[0] is the root. For a non-local removal only
        /// the root view's owner with a positive instantiation id sends the destroy event, and
        /// anyone else returns before destroying. Views are then unregistered in reverse order.
        /// Pooled objects get view id 0 before going back to the pool.
        /// </summary>
        protected internal void RemoveInstantiated(GameObject target, bool localOnly) {
            if (target == null) {
                return;
            }
            this.RemoveObjectInitData(target);
            NormerelView[] views = target.GetComponentsInChildren<NormerelView>(true);
            if (views == null || views.Length < 1) {
                return;
            }
            NormerelView rootView = views[0];
            int creatorId = rootView.CreatorActorNr;
            int instantiationId = rootView.instantiationId;
            RemoveSceneObject(instantiationId);
            if (!localOnly) {
                if (rootView == null || !rootView.isMine || instantiationId < 1) {
                    return;
                }
                this.SendDestroyEvent(instantiationId, creatorId, rootView.isRuntimeInstantiated);
            }
            foreach (NormerelView view in views.Reverse()) {
                if (view == null) {
                    continue;
                }
                if (view.instantiationId > 0) {
                    view.removedFromLocalViewList = true;
                    if (GetViewRegistry() != null) {
                        GetViewRegistry().UnregisterView(view);
                    }
                }
            }
            if (PrefabPool != null) {
                NormerelView[] pooledViews = target.GetComponentsInChildren<NormerelView>(true);
                if (pooledViews != null) {
                    for (int i = 0; i < pooledViews.Length; i++) {
                        if (pooledViews[i] != null) {
                            pooledViews[i].viewID = 0;
                        }
                    }
                    PrefabPool.Destroy(target);
                }
            } else {
                UnityEngine.Object.Destroy(target);
            }
        }

        /// <summary>
        /// Objects that were not instantiated at runtime get their destroy event added to the room
        /// cache so later joiners also remove them. Runtime objects use default options.
        /// </summary>
        private void SendDestroyEvent(int instantiationId, int creatorId, bool runtimeInstantiated) {
            SendOptions options = null;
            Hashtable data = new Hashtable();
            data[(byte)0] = instantiationId;
            if (!runtimeInstantiated) {
                options = new SendOptions();
                options.CacheMode = EventCaching.AddToRoomCache;
            }
            ((IOperationSender)this).OpRaiseEvent((byte)204, data, true, options);
        }

        /// <summary>
        /// A non-local call clears the player's cached instantiate events and tells the room
        /// through event 207. Every call then destroys that player's objects locally and gives
        /// views they owned back to each view's creator.
        /// </summary>
        public void RemovePlayerObjects(int playerId, bool localOnly) {
            if (playerId < 1) {
                return;
            }
            if (!localOnly) {
                SendOptions options = new SendOptions();
                options.CacheMode = EventCaching.RemoveFromRoomCache;
                options.TargetIds = new int[] { playerId };
                ((IOperationSender)this).OpRaiseEvent((byte)202, null, true, options);
                Hashtable data = new Hashtable();
                data[(byte)0] = playerId;
                ((IOperationSender)this).OpRaiseEvent((byte)207, data, true, null);
            }
            if (GetViewRegistry() != null) {
                GetViewRegistry().DestroyObjectsByCreator(playerId);
                GetViewRegistry().SelectOwnedViews(playerId);
            }
        }

        public void NotifyReconnectState(bool reconnected) {
        }

        /// <summary>
        /// Only the test server and the self server are accepted. The peer state changes only when
        /// Connect starts. Every scene view still on id 0 is given the next counter value, whether
        /// or not the connect started.
        /// </summary>
        public virtual bool ConnectToServer(string address, ushort port, ServerConnection server, Hashtable parameters) {
            if (string.IsNullOrEmpty(address)) {
                return false;
            }
            if (server != ServerConnection.SelfServer && server != ServerConnection.TestServer) {
                return false;
            }
            if (LocalPlayerName != null) {
                SessionStore.SetClientName(LocalPlayerName);
            }
            bool connecting = this.Connect(address, port, this.BuildVersionString(), NormerelNetwork.internalMUNVersion, this.GetAuthToken(), parameters);
            if (connecting) {
                switch (server) {
                case ServerConnection.TestServer:
                    this.ChangePeerState(PeerState.ConnectingToTestServer);
                    break;
                case ServerConnection.SelfServer:
                    this.ChangePeerState(PeerState.ConnectingToSelfServer);
                    break;
                default:
                    return false;
                }
            }
            foreach (NormerelView view in UnityEngine.Object.FindObjectsOfType(typeof(NormerelView)) as NormerelView[]) {
                if (view.viewID != 0) {
                    continue;
                }
                view.viewID = ViewIdCounter = ViewIdCounter + 1;
            }
            return connecting;
        }

        /// <summary>
        /// Does nothing once Disconnected. Otherwise it moves to Disconnecting, then clears the
        /// object caches and the buffered RPCs.
        /// </summary>
        public override void Disconnect() {
            if (this.GetPeerState() == PeerState.Disconnected) {
                return;
            }
            this.ChangePeerState(PeerState.Disconnecting);
            base.Disconnect();
            this.ClearAllCaches();
            ClearBufferedRpcs();
        }

        private void CompleteLobbyLeave() {
            RoomList = new Dictionary<string, RoomData>();
            if (LobbyLeavePending) {
                LobbyLeavePending = false;
                NotifyAllBehaviours(NormerelNetworkingMessage.OnLeftLobby);
            }
        }

        /// <summary>
        /// Goes through the same LeavdRoom status path as a server-side leave, so the state change
        /// and the reset happen in one place.
        /// </summary>
        public void LeaveRoom() {
            ClearObjectInitData();
            this.HandleStatusChange(StatusCode.LeavdRoom);
            this.ClearAllCaches();
        }

        /// <summary>
        /// The auto-clean choice is read before the room is cleared. It comes from the room when
        /// one is joined and from the global setting otherwise. Players, rooms and both group sets
        /// are replaced with empty ones, and the local id goes back to -1. Only auto-clean rooms
        /// destroy runtime objects and reset the allocated view ids.
        /// </summary>
        private void ResetRoomState() {
            bool wasInRoom = this.GetCurrentRoom() != null;
            bool autoCleanUp = this.GetCurrentRoom() == null ? NormerelNetwork.autoRemoveInLeftRoom : this.GetCurrentRoom().autoCleanUp;
            this.SetCurrentRoom(null);
            PlayerList = new NormerelPlayer[0];
            RoomList = new Dictionary<string, RoomData>();
            ActiveGroups = new HashSet<int>();
            BlockedGroups = new HashSet<int>();
            HostChangedLocally = false;
            SearchInProgress = false;
            this.SetLocalPlayerId(-1);
            if (autoCleanUp) {
                this.ClearRoomCaches();
                NetworkCore.AllocatedViewIds = new List<int>();
            }
            if (wasInRoom) {
                NotifyAllBehaviours(NormerelNetworkingMessage.OnLeftRoom);
            }
        }

        /// <summary>
        /// Clears stored init data, destroys runtime-instantiated objects through the view
        /// registry, and resets both id cursors to 0.
        /// </summary>
        internal void ClearRoomCaches() {
            if (GetInitData() != null) {
                GetInitData().Clear();
            }
            if (GetViewRegistry() != null) {
                GetViewRegistry().DestroyRuntimeObjects();
            }
            NetworkCore.PersonalIdCursor = 0;
            NetworkCore.SceneIdCursor = 0;
        }

        /// <summary>
        /// Each condition decides whether a field is written. Group 0, a single view id, null data
        /// and a prefix of 0 or less are left out, and InstantiateFromEvent supplies matching
        /// defaults. The instantiation id is always viewIds[0], so for {1001} the reader rebuilds
        /// the view ids as {1001}. Global events use the global room cache.
        /// </summary>
        internal Hashtable BuildInstantiateEvent(string prefabName, Vector3 position, Quaternion rotation, int group, int[] viewIds, object[] data, bool global) {
            if (viewIds == null || viewIds.Length == 0) {
                return null;
            }
            Hashtable instantiateEvent = new Hashtable();
            HashtableExt.SetEventData<string>(instantiateEvent, InstantiateCode.PrefabName, prefabName);
            HashtableExt.SetEventData<Vector3>(instantiateEvent, InstantiateCode.Position, position, value => true);
            HashtableExt.SetEventData<Quaternion>(instantiateEvent, InstantiateCode.Rotation, rotation, value => true);
            HashtableExt.SetEventData<int>(instantiateEvent, InstantiateCode.Group, group, value => value != 0);
            HashtableExt.SetEventData<int[]>(instantiateEvent, InstantiateCode.ViewIDs, viewIds, value => value.Length > 1);
            HashtableExt.SetEventData<object[]>(instantiateEvent, InstantiateCode.Data, data, value => value != null);
            HashtableExt.SetEventData<short>(instantiateEvent, InstantiateCode.LevelPrefix, LevelPrefix, value => value > 0);
            HashtableExt.SetEventData<int>(instantiateEvent, InstantiateCode.ServerTimeInMilliSeconds, this.GetServerTimestamp());
            HashtableExt.SetEventData<int>(instantiateEvent, InstantiateCode.InstantiateID, viewIds[0]);
            SendOptions options = new SendOptions();
            options.CacheMode = global ? EventCaching.AddToRoomCacheGlobal : EventCaching.AddToRoomCache;
            ((IOperationSender)this).OpRaiseEvent((byte)202, instantiateEvent, true, options);
            return instantiateEvent;
        }

        /// <summary>
        /// Rejects objects in groups this client does not receive. A pool, when present, supplies
        /// the object, and its views are stamped directly with didAwaked cleared around the
        /// changes. Otherwise the prefab's own views are stamped, the prefab is cloned so the copy
        /// carries the values, and the prefab is reset. Each view then receives
        /// OnNormerelInstantiate.
        /// </summary>
        internal GameObject InstantiateFromEvent(Hashtable instantiateEvent, NormerelPlayer sender, GameObject prefab) {
            if (instantiateEvent == null) {
                return null;
            }
            string prefabName = HashtableExt.GetEventData<string>(instantiateEvent, InstantiateCode.PrefabName, string.Empty);
            int serverTime = HashtableExt.GetEventData<int>(instantiateEvent, InstantiateCode.ServerTimeInMilliSeconds, 0);
            int instantiationId = HashtableExt.GetEventData<int>(instantiateEvent, InstantiateCode.InstantiateID, 0);
            Vector3 position = HashtableExt.GetEventData<Vector3>(instantiateEvent, InstantiateCode.Position, Vector3.zero);
            Quaternion rotation = HashtableExt.GetEventData<Quaternion>(instantiateEvent, InstantiateCode.Rotation, Quaternion.identity);
            int group = HashtableExt.GetEventData<int>(instantiateEvent, InstantiateCode.Group, 0);
            short prefix = HashtableExt.GetEventData<short>(instantiateEvent, InstantiateCode.LevelPrefix, (short)0);
            int[] viewIds = HashtableExt.GetEventData<int[]>(instantiateEvent, InstantiateCode.ViewIDs, new int[] { instantiationId });
            object[] data = HashtableExt.GetEventData<object[]>(instantiateEvent, InstantiateCode.Data, (object[])null);
            if (group != 0 && !ActiveGroups.Contains(group)) {
                Debug.LogError(Private.PrivateClass.V());
                return null;
            }
            if (PrefabPool != null) {
                GameObject pooled = PrefabPool.Instantiate(prefabName, position, rotation);
                NormerelView[] pooledViews = pooled.GetComponentsInChildren<NormerelView>(true);
                // The event's view ids must match the object's view count one to one, or nothing
                // is created.
                if (viewIds.Length != pooledViews.Length) {
                    Debug.LogError(Private.PrivateClass.v());
                    return null;
                }
                for (int i = 0; i < pooledViews.Length; i++) {
                    pooledViews[i].didAwaked = false;
                    pooledViews[i].viewID = 0;
                    pooledViews[i].prefix = prefix;
                    pooledViews[i].instantiationId = instantiationId;
                    pooledViews[i].isRuntimeInstantiated = true;
                    pooledViews[i].m_instantiationDataField = data;
                    pooledViews[i].didAwaked = true;
                    pooledViews[i].viewID = viewIds[i];
                    pooled.SendMessage(NormerelNetworkingMessage.OnNormerelInstantiate.ToString(), new NormerelMessageInfo(sender, serverTime, pooledViews[i]), SendMessageOptions.DontRequireReceiver);
                }
                return pooled;
            }
            if (prefab == null) {
                // Resources.Load runs when caching is off or the name has no cached entry, and
                // with caching on the loaded result is stored under that name.
                if (!CacheResources || !PrefabCache.TryGetValue(prefabName, out prefab)) {
                    prefab = (GameObject)Resources.Load(prefabName, typeof(GameObject));
                    if (CacheResources) {
                        PrefabCache.Add(prefabName, prefab);
                    }
                }
                if (prefab == null) {
                    return null;
                }
            }
            NormerelView[] prefabViews = prefab.GetComponentsInChildren<NormerelView>(true);
            if (viewIds.Length != prefabViews.Length) {
                Debug.LogError(Private.PrivateClass.v());
                return null;
            }
            for (int i = 0; i < prefabViews.Length; i++) {
                prefabViews[i].viewID = viewIds[i];
                prefabViews[i].prefix = prefix;
                prefabViews[i].instantiationId = instantiationId;
                prefabViews[i].isRuntimeInstantiated = true;
            }
            // The init data is only stored while Instantiate runs, so that views reading it during
            // their setup find it by instantiation id.
            GetInitData().Store(instantiationId, data);
            GameObject instance = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
            for (int i = 0; i < prefabViews.Length; i++) {
                prefabViews[i].viewID = 0;
                prefabViews[i].prefix = -1;
                prefabViews[i].prefixBackup = -1;
                prefabViews[i].instantiationId = -1;
                prefabViews[i].isRuntimeInstantiated = false;
            }
            GetInitData().Remove(instantiationId);
            NormerelView[] instanceViews = instance.GetComponentsInChildren<NormerelView>(true);
            for (int i = 0; i < instanceViews.Length; i++) {
                instance.SendMessage(NormerelNetworkingMessage.OnNormerelInstantiate.ToString(), new NormerelMessageInfo(sender, serverTime, instanceViews[i]), SendMessageOptions.DontRequireReceiver);
            }
            return instance;
        }

        /// <summary>
        /// Sends this frame's streams for views this client owns that are active and not in a
        /// blocked group. Views are ordered by last send time, then group, then id, so the least
        /// recently sent go first. Unchanged streams are skipped. Packing stops at the per-frame
        /// byte limit. Streams are bundled by channel and group, sent to all other players, and the
        /// bundles are emptied again.
        /// </summary>
        public bool SendObjectStreams() {
            if (!NormerelNetwork.isConnect || NormerelNetwork.offline) {
                // Offline or not connected there is nothing to send, so the call counts as
                // complete.
                return true;
            }
            bool allSent = true;
            List<NormerelView> candidates = new List<NormerelView>();
            foreach (NormerelView view in GetViewRegistry().GetViews().Values) {
                if (!view.isMine) {
                    continue;
                }
                if (!view.gameObject.activeSelf || BlockedGroups.Contains(view.group)) {
                    continue;
                }
                candidates.Add(view);
            }
            if (candidates.Count == 0) {
                return allSent;
            }
            mrs.Buffer buffer = new mrs.Buffer(0u);
            // DateTime ticks cut to an int and masked to a non-negative value. It is only used to
            // order views in later frames.
            int sendTime = (int)DateTime.Now.Ticks & int.MaxValue;
            int bytes = 0;
            int sentCount = 0;
            NormerelView[] ordered = candidates
                .OrderBy(view => view.m_ObjectStreamSendTime)
                .ThenBy(view => view.group)
                .ThenBy(view => view.viewID)
                .ToArray();
            foreach (NormerelView view in ordered) {
                object[] stream = this.SerializeView(view);
                if (stream == null) {
                    continue;
                }
                if (stream.SequenceEqual(view.m_ObjectStreamSendObjects)) {
                    continue;
                }
                foreach (mun.STREAM.Union value in ValueSerializer.PackValues(ref stream)) {
                    value.Pack(ref buffer);
                }
                byte[] packed = buffer.GetData();
                // One buffer is reused for every view, so its contents are removed after each
                // copy.
                buffer.Unwrite(buffer.GetDataLen());
                // Each stream is counted as its packed bytes plus 4. For example, with a limit of
                // 1000 and three 396-byte streams, two fit (800), and the third would reach 1200.
                // Packing then stops with sentCount 2, so the call returns false.
                int size = packed.Length + 4;
                if (SettingsBase.GetCurrentServerSettings().ObjectStreamSendLimitBytesPerFrame <= bytes + size) {
                    if (0 < sentCount && sentCount <= 10) {
                        allSent = false;
                    }
                    break;
                }
                bytes += size;
                sentCount++;
                view.m_ObjectStreamSendTime = sendTime;
                view.m_ObjectStreamSendObjects = stream;
                // Delta-compressed streams always take a reliable channel, because the receiver
                // merges each delta onto the last stream it holds.
                if (view.Reliable || view.compressedStream == CompressedStream.DeltaCompressed) {
                    if (view.Encrypt) {
                        this.AddToBundle(view, new object[] { stream.Length, packed }, ref ReliableEncryptedBundles);
                    } else {
                        this.AddToBundle(view, new object[] { stream.Length, packed }, ref ReliableBundles);
                    }
                } else if (view.Encrypt) {
                    this.AddToBundle(view, new object[] { stream.Length, packed }, ref UnreliableEncryptedBundles);
                } else {
                    this.AddToBundle(view, new object[] { stream.Length, packed }, ref UnreliableBundles);
                }
            }
            foreach (Hashtable bundle in ReliableEncryptedBundles.Values) {
                ((IOperationSender)this).SendHashtableRpc(false, true, true, NormerelNetwork.player.ID, NormerelTargets.Others, new int[0], bundle);
            }
            foreach (Hashtable bundle in UnreliableEncryptedBundles.Values) {
                ((IOperationSender)this).SendHashtableRpc(false, false, true, NormerelNetwork.player.ID, NormerelTargets.Others, new int[0], bundle);
            }
            foreach (Hashtable bundle in ReliableBundles.Values) {
                ((IOperationSender)this).SendHashtableRpc(false, true, false, NormerelNetwork.player.ID, NormerelTargets.Others, new int[0], bundle);
            }
            foreach (Hashtable bundle in UnreliableBundles.Values) {
                ((IOperationSender)this).SendHashtableRpc(false, false, false, NormerelNetwork.player.ID, NormerelTargets.Others, new int[0], bundle);
            }
            ReliableEncryptedBundles.Clear();
            UnreliableEncryptedBundles.Clear();
            ReliableBundles.Clear();
            UnreliableBundles.Clear();
            return allSent;
        }

        /// <summary>
        /// Bundles are per group within a channel. A new bundle starts with the timestamp and level
        /// prefix, and each stream is added under the next short index equal to the current count.
        /// </summary>
        private void AddToBundle(NormerelView view, object[] content, ref Dictionary<int, Hashtable> bundles) {
            Hashtable bundle = null;
            bool found = bundles.TryGetValue(view.group, out bundle);
            if (!found) {
                bundle = new Hashtable(NormerelNetwork.PERSONAL_VIEW_ID_MAX);
                bundle[SerializeCode.TimeStamp] = this.GetServerTimestamp();
                bundle[SerializeCode.LevelPrefix] = LevelPrefix;
                bundles.Add(view.group, bundle);
            }
            bundle.Add((short)bundle.Count, content);
        }

        /// <summary>
        /// The stream starts with four header entries: name, view id, a false flag and null. The
        /// view then writes its own values. If only the header is present the view has nothing to
        /// send, and null is returned. Delta views keep the full stream as their new baseline and
        /// return only the delta.
        /// </summary>
        private object[] SerializeView(NormerelView view) {
            NormerelMessageInfo info = new NormerelMessageInfo(this.GetLocalPlayer(), this.GetServerTimestamp(), view);
            using (NormerelStream stream = new NormerelStream(true, null)) {
                stream.Enqueue(view.name);
                stream.Enqueue(view.viewID);
                stream.Enqueue(false);
                stream.Enqueue((object)null);
                view.SerializeView(stream, info);
                if (stream.Count <= (int)mun.STREAM.STREAM_INDEX.STREAM_INDEX_FIRST_VALUE) {
                    return null;
                }
                if (view.compressedStream == CompressedStream.DeltaCompressed) {
                    object[] current = stream.ToArray();
                    object[] delta = this.BuildDelta(view.lastOnSerializeDataSent, current);
                    view.lastOnSerializeDataSent = current;
                    return delta;
                }
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Updates are ignored outside a room, for unknown views, for a prefix mismatch on views
        /// with a positive prefix, and for groups this client does not receive. A delta that cannot
        /// be merged is dropped. Reading starts at the first value after the header.
        /// </summary>
        public override void ApplyViewUpdate(object[] data, NormerelPlayer sender, int timeStamp, short prefix) {
            if (!NormerelNetwork.inRoom) {
                return;
            }
            int viewId = (int)data[(int)mun.STREAM.STREAM_INDEX.STREAM_INDEX_NORMEREL_VIEW_ID];
            NormerelView view = GetViewRegistry().FindView(viewId);
            if (view == null) {
                return;
            }
            if (view.prefix > 0 && prefix != view.prefix) {
                return;
            }
            if (view.group != 0 && !ActiveGroups.Contains(view.group)) {
                return;
            }
            if (view.compressedStream == CompressedStream.DeltaCompressed) {
                object[] merged = this.MergeDelta(view.lastOnSerializeDataReceived, data);
                if (merged == null) {
                    return;
                }
                view.lastOnSerializeDataReceived = merged;
                data = merged;
            }
            using (NormerelStream stream = new NormerelStream(false, data)) {
                stream.m_currentItemIndex = (int)mun.STREAM.STREAM_INDEX.STREAM_INDEX_FIRST_VALUE;
                NormerelMessageInfo info = new NormerelMessageInfo(sender, timeStamp, view);
                view.DeserializeView(stream, info);
            }
        }

        /// <summary>
        /// Returns the full stream when there is no baseline or the length changed, and null when
        /// every value matches within tolerance. Otherwise only changed slots are set. For example,
        /// values [a,x,c] after [a,b,c] set only the middle slot, and two unchanged slots mark the
        /// delta compressed. Changed slots whose new value is null are listed so the receiver does
        /// not read them as unchanged.
        /// </summary>
        private object[] BuildDelta(object[] lastSent, object[] current) {
            if (lastSent == null || current == null || lastSent.Length != current.Length) {
                return current;
            }
            if (current.Length <= (int)mun.STREAM.STREAM_INDEX.STREAM_INDEX_FIRST_VALUE) {
                return null;
            }
            SyncBuffer lastBuffer = new SyncBuffer(lastSent);
            SyncBuffer currentBuffer = new SyncBuffer(current);
            SyncBuffer delta = SyncBuffer.Create(current.Length);
            if (delta == null) {
                return null;
            }
            delta.SetCompressed(false);
            HashSet<int> nullIndices = new HashSet<int>();
            int unchanged = 0;
            for (int i = (int)mun.STREAM.STREAM_INDEX.STREAM_INDEX_FIRST_VALUE; i < current.Length; i++) {
                object currentValue = currentBuffer.GetValue(i);
                object lastValue = lastBuffer.GetValue(i);
                if (ObjectExt.ObjectIsSameWithImprecision(currentValue, lastValue)) {
                    unchanged++;
                } else {
                    delta.SetValue(i, currentValue);
                    if (currentValue == null) {
                        nullIndices.Add(i);
                    }
                }
            }
            if (unchanged > 0) {
                if (unchanged == current.Length - (int)mun.STREAM.STREAM_INDEX.STREAM_INDEX_FIRST_VALUE) {
                    return null;
                }
                delta.SetCompressed(true);
                if (nullIndices.Count > 0) {
                    delta.SetNullIndices(nullIndices.ToArray());
                }
            }
            delta.SetViewId(currentBuffer.GetViewId());
            return delta.stream;
        }

        /// <summary>
        /// An uncompressed stream is used as it arrives. A compressed stream with no baseline is
        /// dropped. Otherwise each null slot not listed as a real null takes the value from the
        /// previous stream.
        /// </summary>
        private object[] MergeDelta(object[] lastReceived, object[] received) {
            SyncBuffer lastBuffer = new SyncBuffer(lastReceived);
            SyncBuffer receivedBuffer = new SyncBuffer(received);
            if (!receivedBuffer.IsCompressed()) {
                return received;
            }
            if (lastReceived == null) {
                return null;
            }
            int[] nullIndices = receivedBuffer.GetNullIndices() as int[];
            for (int i = (int)mun.STREAM.STREAM_INDEX.STREAM_INDEX_FIRST_VALUE; i < receivedBuffer.GetLength(); i++) {
                if (nullIndices != null && nullIndices.Contains(i)) {
                    continue;
                }
                if (receivedBuffer.GetValue(i) == null) {
                    object lastValue = lastBuffer.GetValue(i);
                    receivedBuffer.SetValue(i, lastValue);
                }
            }
            return received;
        }

        /// <summary>
        /// Drops RPCs with no sender, no method name, an unknown view, a prefix that differs from
        /// the view's, or a group this client does not receive. Argument types come from the
        /// runtime parameter values. The behaviour cache is rebuilt when caching is off or empty,
        /// and any exception from the call is logged, not thrown.
        /// </summary>
        protected internal void HandleRpc(object[] rpcData, NormerelPlayer sender) {
            if (rpcData == null || sender == null) {
                return;
            }
            int viewId = (int)rpcData[MunRPCCode.ViewID];
            short prefix = rpcData[MunRPCCode.LevelPrefix] == null ? (short)0 : (short)rpcData[MunRPCCode.LevelPrefix];
            string methodName = (string)rpcData[MunRPCCode.MethodName];
            if (string.IsNullOrEmpty(methodName)) {
                return;
            }
            object[] parameters = rpcData[MunRPCCode.MethodParameters] == null ? new object[0] : (object[])rpcData[MunRPCCode.MethodParameters];
            Type[] argumentTypes = this.GetArgumentTypes(parameters);
            if (argumentTypes == null) {
                return;
            }
            if (parameters.Length != argumentTypes.Length) {
                return;
            }
            NormerelView view = GetViewRegistry().FindView(viewId);
            if (view == null) {
                return;
            }
            if (view.prefix != prefix) {
                return;
            }
            if (view.group != 0 && !ActiveGroups.Contains(view.group)) {
                return;
            }
            if (!NormerelNetwork.UseRpcCache || view.RpcMonoBehaviours == null || view.RpcMonoBehaviours.Length == 0) {
                view.RefreshRpcMonoBehaviourCache();
            }
            try {
                using (RPC rpc = new RPC()) {
                    rpc.Source = view.RpcMonoBehaviours;
                    rpc.Args = argumentTypes;
                    rpc.MethodParams = parameters;
                    rpc.MethodName = methodName;
                    rpc.MethodsCache = RpcMethodCache;
                    rpc.Execute();
                }
            } catch (Exception e) {
                Debug.LogError(e.Message);
            }
        }

        /// <summary>
        /// A null argument gets a null type, so matching for that slot is left to the RPC lookup.
        /// </summary>
        private Type[] GetArgumentTypes(object[] parameters) {
            if (parameters == null || parameters.Length == 0) {
                return new Type[0];
            }
            Type[] types = new Type[parameters.Length];
            for (int i = 0; i < parameters.Length; i++) {
                types[i] = parameters[i] != null ? parameters[i].GetType() : null;
            }
            return types;
        }

        /// <summary>
        /// A host id of 0 means no host was set yet, so the room's full parameter set is rebuilt
        /// locally with the new host under key 248. OnHostChanged is raised only when a different,
        /// non-zero host is replaced.
        /// </summary>
        public override void ChangeHost(int newHostId) {
            if (this.GetHostId() == 0) {
                Hashtable roomParameters = new Hashtable();
                foreach (object key in this.GetCurrentRoom().customParameters.Keys) {
                    roomParameters.Add(key, this.GetCurrentRoom().customParameters[key]);
                }
                roomParameters.Add((byte)249, this.GetCurrentRoom().autoCleanUp);
                roomParameters.Add((byte)248, newHostId);
                roomParameters.Add((byte)255, (byte)this.GetCurrentRoom().maxPlayers);
                roomParameters.Add((byte)254, this.GetCurrentRoom().visible);
                roomParameters.Add((byte)253, this.GetCurrentRoom().open);
                roomParameters.Add((byte)250, this.GetCurrentRoom().parametersListedInLobby);
                this.ApplyRoomParameters(roomParameters);
            }
            bool hostChanged = this.GetHostId() != 0 && this.GetHostId() != newHostId;
            this.SetHostId(newHostId);
            if (hostChanged) {
                NotifyAllBehaviours(NormerelNetworkingMessage.OnHostChanged, NormerelNetwork.host);
            }
        }

        public void NotifyHostChanged() {
            NotifyAllBehaviours(NormerelNetworkingMessage.OnHostChanged, NormerelNetwork.host);
        }

        /// <summary>
        /// Ignores negative or unknown ids. Auto-clean rooms first remove the player's objects
        /// locally. The list is rebuilt through a dictionary without that id, and listeners receive
        /// the removed player object.
        /// </summary>
        private void RemovePlayer(int playerId, MessageData message) {
            if (playerId < 0 || this.GetPlayerById(playerId) == null) {
                return;
            }
            if (message == null) {
                return;
            }
            NormerelPlayer player = this.FindPlayer(playerId);
            if (player == null) {
                return;
            }
            if (this.GetCurrentRoom() != null && this.GetCurrentRoom().autoCleanUp) {
                this.RemovePlayerObjects(playerId, true);
            }
            if (PlayerList != null && PlayerList.Length > 0) {
                Dictionary<int, NormerelPlayer> remaining = new Dictionary<int, NormerelPlayer>(PlayerList.Length);
                for (int i = 0; i < PlayerList.Length; i++) {
                    remaining[PlayerList[i].ID] = PlayerList[i];
                }
                remaining.Remove(playerId);
                PlayerList = remaining.Values.ToArray();
            }
            NotifyAllBehaviours(NormerelNetworkingMessage.OnOtherPlayerDisconnected, player);
        }

        /// <summary>
        /// Groups below 1 are ignored. The server subscription changes only when the local set
        /// actually changes, and the group is sent as a single byte.
        /// </summary>
        public void SetGroupEnabled(int group, bool enabled) {
            if (group < 1) {
                return;
            }
            if (enabled) {
                if (!ActiveGroups.Contains(group)) {
                    ActiveGroups.Add(group);
                    byte[] groups = new byte[] { (byte)group };
                    base.AddInterestGroups(groups, true, true);
                }
            } else if (ActiveGroups.Contains(group)) {
                ActiveGroups.Remove(group);
                byte[] groups = new byte[] { (byte)group };
                this.RemoveInterestGroups(groups, true, true);
            }
        }

        /// <summary>
        /// Only groups not yet active are sent for adding, and only active groups for removal. The
        /// local set is updated with the full arrays either way. A null array passes null to the
        /// matching base call.
        /// </summary>
        public void UpdateGroupFilters(int[] groupsToAdd, int[] groupsToRemove) {
            if (groupsToAdd != null) {
                byte[] added = groupsToAdd.Where(group => !ActiveGroups.Contains(group)).Select(group => (byte)group).ToArray();
                if (added != null && added.Length > 0) {
                    base.AddInterestGroups(added, true, true);
                }
                ActiveGroups.UnionWith(groupsToAdd);
            } else {
                base.AddInterestGroups(null, true, true);
            }
            if (groupsToRemove != null) {
                byte[] removed = groupsToRemove.Where(group => ActiveGroups.Contains(group)).Select(group => (byte)group).ToArray();
                if (removed != null && removed.Length > 0) {
                    this.RemoveInterestGroups(removed, true, true);
                }
                ActiveGroups.ExceptWith(groupsToRemove);
            } else {
                this.RemoveInterestGroups(null, true, true);
            }
        }

        /// <summary>
        /// Passing false blocks the group and true unblocks it. Groups below 1 are ignored.
        /// </summary>
        public void SetGroupBlocked(int group, bool receive) {
            if (group < 1) {
                return;
            }
            if (!receive) {
                BlockedGroups.Add(group);
            } else {
                BlockedGroups.Remove(group);
            }
        }

        /// <summary>
        /// Unblocking runs first, so a group listed in both arrays ends up blocked.
        /// </summary>
        public void UpdateBlockedGroups(int[] groupsToUnblock, int[] groupsToBlock) {
            if (groupsToUnblock != null) {
                foreach (int group in groupsToUnblock) {
                    BlockedGroups.Remove(group);
                }
            }
            if (groupsToBlock != null) {
                foreach (int group in groupsToBlock) {
                    BlockedGroups.Add(group);
                }
            }
        }

        /// <summary>
        /// Refuses when the id is already host or belongs to no known player. An optional broadcast
        /// sends event 208. The local room and listeners are updated, and key 248 is written to the
        /// room properties.
        /// </summary>
        protected internal bool TransferHost(int newHostId, bool broadcast) {
            if (this.GetHostId() == newHostId || this.GetPlayerById(newHostId) == null) {
                return false;
            }
            if (broadcast) {
                Hashtable data = new Hashtable();
                data[(byte)1] = newHostId;
                ((IOperationSender)this).OpRaiseEvent((byte)208, data, true, null);
            }
            HostChangedLocally = true;
            this.GetCurrentRoom().hostId = newHostId;
            NotifyAllBehaviours(NormerelNetworkingMessage.OnHostChanged, this.FindPlayer(newHostId));
            Hashtable roomParameters = new Hashtable();
            roomParameters.Add((byte)248, newHostId);
            base.UpdateRoomProperties(roomParameters, null, false);
            return true;
        }

        /// <summary>
        /// Dictionary.Add throws for an object that already has an entry, so each object can be
        /// registered once until removed.
        /// </summary>
        public void AddObjectInitData(GameObject target, Hashtable data) {
            if (ObjectInitData == null) {
                ObjectInitData = new Dictionary<GameObject, Hashtable>();
            }
            ObjectInitData.Add(target, data);
        }

        /// <summary>
        /// With broadcast set, the table is sent to others as RPC code 3 with a false first flag,
        /// so receivers only store it.
        /// </summary>
        public void AddSceneObject(Hashtable sceneObject, bool broadcast) {
            if (PendingSceneObjects == null) {
                PendingSceneObjects = new List<Hashtable>();
            }
            PendingSceneObjects.Add(sceneObject);
            if (broadcast) {
                ((IOperationSender)this).SendRpcWithArgs(false, true, true, NormerelTargets.Others, new int[0], (byte)3, new object[] { false, sceneObject });
            }
        }

        public void RemoveObjectInitData(GameObject target) {
            if (ObjectInitData != null) {
                ObjectInitData.Remove(target);
            }
        }

        /// <summary>
        /// Removes only the first match and returns at once, so the list is never enumerated after
        /// it changes.
        /// </summary>
        public void RemoveSceneObject(int instantiationId) {
            if (PendingSceneObjects != null) {
                foreach (Hashtable sceneObject in PendingSceneObjects) {
                    int id = HashtableExt.GetEventData<int>(sceneObject, InstantiateCode.InstantiateID, 0);
                    if (id == instantiationId) {
                        PendingSceneObjects.Remove(sceneObject);
                        return;
                    }
                }
            }
        }

        public void ClearObjectInitData() {
            if (ObjectInitData != null) {
                ObjectInitData.Clear();
            }
        }

        public void ClearAllCaches() {
            if (ObjectInitData != null) {
                ObjectInitData.Clear();
            }
            if (PendingSceneObjects != null) {
                PendingSceneObjects.Clear();
            }
        }

        /// <summary>
        /// Both senders share one byte counter, so scene objects are counted on top of the init
        /// data already sent.
        /// </summary>
        public void SendInitialSyncs(int targetPlayerId) {
            int bytes = 0;
            this.SendObjectInits(targetPlayerId, ref bytes);
            this.SendSceneObjects(targetPlayerId, ref bytes);
        }

        /// <summary>
        /// Position and rotation are refreshed from the live transform before sending. The first
        /// flag of each send becomes true once the running size reaches the per-frame RPC byte
        /// limit.
        /// </summary>
        protected void SendObjectInits(int targetPlayerId, ref int bytes) {
            if (ObjectInitData == null) {
                return;
            }
            int localPlayerId = NormerelNetwork.player.ID;
            foreach (GameObject target in ObjectInitData.Keys) {
                Hashtable data = ObjectInitData[target];
                HashtableExt.SetEventData<Vector3>(data, InstantiateCode.Position, target.transform.position, value => value != Vector3.zero);
                HashtableExt.SetEventData<Quaternion>(data, InstantiateCode.Rotation, target.transform.rotation, value => value != Quaternion.identity);
                bytes = bytes + HashtableCodec.GetSerializedSize(ref data);
                ((IOperationSender)this).SendTargetedRpc(bytes >= SettingsBase.GetCurrentServerSettings().RpcSendLimitBytesPerFrame, true, true, NormerelNetwork.player.ID, targetPlayerId, (byte)2, new object[] { localPlayerId, data });
            }
        }

        /// <summary>
        /// Only the host sends scene objects. The true first flag in code 3 makes the receiver
        /// instantiate them as they arrive.
        /// </summary>
        protected void SendSceneObjects(int targetPlayerId, ref int bytes) {
            if (!NormerelNetwork.isHost) {
                return;
            }
            if (PendingSceneObjects == null) {
                return;
            }
            foreach (Hashtable sceneObject in PendingSceneObjects) {
                Hashtable data = sceneObject;
                bytes = bytes + HashtableCodec.GetSerializedSize(ref data);
                ((IOperationSender)this).SendTargetedRpc(bytes >= SettingsBase.GetCurrentServerSettings().RpcSendLimitBytesPerFrame, true, true, NormerelNetwork.player.ID, targetPlayerId, (byte)3, new object[] { true, sceneObject });
            }
        }

        /// <summary>
        /// Only in the editor does it destroy every peer and bridge object, including inactive
        /// ones, and then log how many were removed.
        /// </summary>
        public static void ResetNetworking() {
            if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) {
                UnityEngine.Object[] peers = Resources.FindObjectsOfTypeAll(typeof(MultiplayerPeer));
                foreach (UnityEngine.Object peer in peers) {
                    UnityEngine.Object.DestroyImmediate(peer, true);
                }
                UnityEngine.Object[] bridges = Resources.FindObjectsOfTypeAll(typeof(NormerelBridgeBase));
                foreach (UnityEngine.Object bridge in bridges) {
                    UnityEngine.Object.DestroyImmediate(bridge, true);
                }
                if (peers.Length + bridges.Length > 0) {
                    Debug.Log(string.Concat(Private.PrivateClass.w(), peers.Length + bridges.Length));
                } else {
                    Debug.Log(Private.PrivateClass.X());
                }
            }
        }

        /// <summary>
        /// Buffered RPC recorded by SendViewRpc and replayed to each later joiner through
        /// SendViewRpcToPlayer.
        /// </summary>
        protected class BufferedRpc {
            public int ViewId;
            public string MethodName;
            public bool Reliable;
            public bool Encrypted;
            public object[] Parameters;

            public BufferedRpc(int viewId, string methodName, bool reliable, bool encrypted, object[] parameters) {
                ViewId = viewId;
                MethodName = methodName;
                Reliable = reliable;
                Encrypted = encrypted;
                Parameters = parameters;
            }
        }

        /// <summary>
        /// Instantiation data kept by instantiation id. Load returns null for ids below 1 and for
        /// missing entries.
        /// </summary>
        public class InitDataStore {
            private Dictionary<int, object[]> Entries = new Dictionary<int, object[]>();

            public void Store(int instantiationId, object[] data) {
                Entries[instantiationId] = data;
            }

            public object[] Load(int instantiationId) {
                if (instantiationId < 1) {
                    return null;
                }
                if (!Entries.ContainsKey(instantiationId)) {
                    return null;
                }
                return Entries[instantiationId];
            }

            public void Remove(int instantiationId) {
                Entries.Remove(instantiationId);
            }

            public void Clear() {
                Entries.Clear();
            }
        }

        /// <summary>
        /// Registry of views by id. Lookups fall back to a scene scan and add the found view to the
        /// cache.
        /// </summary>
        public class ViewRegistry {
            private NetworkingPeer Owner;
            private int LastViewId;
            private Dictionary<int, NormerelView> ViewsById = new Dictionary<int, NormerelView>();

            public ViewRegistry(NetworkingPeer owner) {
                Owner = owner;
            }

            public Dictionary<int, NormerelView> GetViews() {
                return ViewsById;
            }

            /// <summary>
            /// Ids below 1 never match. A view found by scanning is cached unless it was already
            /// removed from the local list, but it is still returned.
            /// </summary>
            public NormerelView FindView(int viewId) {
                if (viewId < 1) {
                    return null;
                }
                if (ViewsById.ContainsKey(viewId)) {
                    return ViewsById[viewId];
                }
                NormerelView[] views = UnityEngine.Object.FindObjectsOfType<NormerelView>();
                foreach (NormerelView view in views) {
                    if (view.viewID == viewId) {
                        if (!view.removedFromLocalViewList) {
                            ViewsById[viewId] = view;
                        }
                        return view;
                    }
                }
                return null;
            }

            /// <summary>
            /// Outside play mode the registry is emptied instead of updated. A different view
            /// arriving with a taken id makes the old view's object be removed locally before the
            /// new view takes the slot.
            /// </summary>
            public void RegisterView(NormerelView view) {
                if (!Application.isPlaying) {
                    ViewsById = new Dictionary<int, NormerelView>();
                    return;
                }
                if (view.viewID == 0) {
                    return;
                }
                NormerelView existing;
                if (ViewsById.TryGetValue(view.viewID, out existing)) {
                    if (existing == view) {
                        return;
                    }
                    if (Owner != null) {
                        Owner.RemoveInstantiated(existing.gameObject, true);
                    }
                }
                ViewsById[view.viewID] = view;
            }

            /// <summary>
            /// Flags the view even when it is not present in the dictionary, so FindView will not
            /// cache it again.
            /// </summary>
            public bool UnregisterView(NormerelView view) {
                view.removedFromLocalViewList = true;
                return ViewsById.Remove(view.viewID);
            }

            /// <summary>
            /// Objects are gathered before removal because RemoveInstantiated unregisters views
            /// from the dictionary being read.
            /// </summary>
            public void DestroyRuntimeObjects() {
                HashSet<GameObject> targets = new HashSet<GameObject>();
                foreach (NormerelView view in ViewsById.Values) {
                    if (view != null && view.isRuntimeInstantiated) {
                        targets.Add(view.gameObject);
                    }
                }
                foreach (GameObject target in targets) {
                    Owner.RemoveInstantiated(target, true);
                }
            }

            public void DestroyObjectsByCreator(int creatorId) {
                HashSet<GameObject> targets = new HashSet<GameObject>();
                foreach (NormerelView view in ViewsById.Values) {
                    if (view != null && view.CreatorActorNr == creatorId) {
                        targets.Add(view.gameObject);
                    }
                }
                foreach (GameObject target in targets) {
                    Owner.RemoveInstantiated(target, true);
                }
            }

            /// <summary>
            /// The matching views are copied to a list first, and each one's ownership goes back to
            /// its creator.
            /// </summary>
            public void SelectOwnedViews(int ownerId) {
                foreach (NormerelView view in ViewsById.Values.Where(p => p.ownerId == ownerId).ToList()) {
                    view.ownerId = view.CreatorActorNr;
                }
            }

            /// <summary>
            /// Walks upward from the last id given, wraps from PERSONAL_VIEW_ID_MAX back to 1, and
            /// returns the first free id. It returns 0 once the walk reaches its start. If the
            /// maximum were 1000 and the last id 998, it tries 999, then 1, 2 and so on, up to 998.
            /// </summary>
            public int AllocateViewId() {
                int start = LastViewId != 0 ? LastViewId : NormerelNetwork.PERSONAL_VIEW_ID_MAX - 1;
                int candidate = start;
                do {
                    candidate = LastViewId = LastViewId + 1;
                    if (NormerelNetwork.PERSONAL_VIEW_ID_MAX <= candidate) {
                        candidate = 1;
                        LastViewId = 0;
                    }
                    if (!ViewsById.ContainsKey(candidate)) {
                        return candidate;
                    }
                } while (start != candidate);
                return 0;
            }
        }

        private enum PendingOperation : int {
            None = 0,
            Join = 1,
            Authenticate = 2,
            CreateRoom = 3,
        }
    }
}
