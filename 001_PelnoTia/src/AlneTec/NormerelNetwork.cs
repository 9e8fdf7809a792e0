using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PelnoTia;
using PelnoTia.Definitions;
using App.Serialization;

namespace AlneTec 
{
    /// <summary>
    /// Static entry point of the networking features: connection, rooms, lobbies, instantiation and RPCs.
    /// </summary>
    public class NormerelNetwork : NormerelNetworkSub
    {
        public static readonly int PERSONAL_VIEW_ID_MAX = 1000;

        /// <summary>Version number of the networking library.</summary>
        public static string internalMUNVersion = "2.0";

        public static NormerelLogLevel logLevel = NormerelLogLevel.ErrorsOnly;

        public static float VectorThreshold   = 9.9e-05f;
        public static float QuaternionThreshold = 1;
        public static float FloatThreshold    = 0.01f;

        /// <summary>Enable/disable the RPC cache.</summary>
        public static bool UseRpcCache          = false;

        // ルームの最大参加数設定用
        public static int maxConnections = 0;

        /// <summary>
        /// SendMonoMessage時の送信対象クラスの設定用リスト。<br/>
        /// デフォルトは MonoBehaviorのみです。<br/>
        /// </summary>
        public static List<System.Type> SendMonoMessageTargetTypes = new List<System.Type>() {typeof(PelnoTia.MonoBehaviour)};

        /// <summary>
        /// SendMonoMessage時の送信対象クラスを設定します。
        /// </summary> 
        [System.Obsolete("Replaced by SendMonoMessageTargetTypes")]
        public static System.Type SendMonoMessageTargetType = typeof(PelnoTia.MonoBehaviour);

        static NormerelNetwork()
        {
            // Ensures the bridge exists before any static member of this class is used.
            NetworkCore.EnsureBridge();
        }

        /// <summary>
        /// The version of this build. It is used to separate new and old clients.
        /// </summary>
        public static string gameVersion
        {
            // The game version is stored in NetworkCore.PlayerName.
            get { return NetworkCore.PlayerName; }
            set { NetworkCore.PlayerName = value; }
        }

        /// <summary>Choose the detail level of logging/debugging.</summary>
        public static NormerelLogLevel LogLevel
        {
            get { return NormerelNetwork.logLevel; }
            set
            {
                NormerelNetwork.logLevel = value;
                if (NetworkCore.Peer != null)
                {
                    NetworkCore.Peer.SetOutputLogLevel(logLevel);
                }
            }
        }

        /// <summary>The server this client is currently connected or connecting to.</summary>
        public static string ServerAddress
        {
            get { return (NetworkCore.Peer != null) ? ((IServerClock)NetworkCore.Peer).GetServerAddress() : "not connected"; }
        }

        /// <summary>Via this API it is possible to get serverside authentication data set for the current user.</summary>
        public static Hashtable CustomAuthParameters
        {
            get
            {
                return NormerelNetworkSettings.NormerelServerSettings.CustomAuthParameters;
            }
        }
        /// <summary>
        /// Add a parameter sent to the server when connecting.
        /// </summary>
        /// <param name="key">Parameter key</param>
        /// <param name="value">Parameter value</param>
        public static bool AddAuthParameters(string key, string value)
        {
            return NormerelNetworkSettings.NormerelServerSettings.AddAuthParameters(key, value);
        }
        public static bool RemoveAuthParameters(string key)
        {
            return NormerelNetworkSettings.NormerelServerSettings.RemoveAuthParameters(key);
        }

        /// <summary>The raw result data of the authentication.</summary>
        public static string CustomAuthResultRaw
        {
            get { return NormerelNetworkSettings.NormerelServerSettings.AuthResultRaw; }
        }

        /// <summary>
        /// True if the client is connected to a server.
        /// </summary>
        public static bool isConnect
        {
            get { return NetworkCore.IsOnline(); }
        }
        public static bool isConnecting
        {
            // This reads Peer without a null check, so it throws if called before the peer is
            // created.
            get { return NetworkCore.Peer.PendingConnectNotify && !NetworkCore.Offline; }
        }
        public static bool isConnectReady
        {
            get { return NetworkCore.IsSessionActive(); }
        }

        /// <summary>Simplified connection state for UI or logic that shouldn't deal with complexity.</summary>
        public static ConnectionState connectionState
        {
            get { return NetworkCore.GetConnectionState(); }
        }

        /// <summary>Can be used to debug state or "issues" in connection scripts. In best case: Joined.</summary>
        public static PeerState connectionStateDetailed
        {
            get { return NetworkCore.GetPeerState(NetworkCore.CurrentRoom); }
        }

        /// <summary>
        /// If InstantiatePrefab() all prefab is instantiate all player.
        /// If false instantiate only this client's player.
        /// </summary>
        public static bool isInstantiateInRoom
        {
            get { return NetworkCore.JoinRequired; }
            set { NetworkCore.JoinRequired = value; }
        }

        /// <summary>
        /// 起動中に全オブジェクトを検索し、キャッシュしたオブジェクトを使用する<br/>
        /// Resource.Loadを回避することで、描画負荷を軽減します。
        /// </summary>
        public static bool isUsePrefabCache
        {
            get { return NetworkCore.CacheResources; }
            set { NetworkCore.CacheResources = value; }
        }
        /// <summary>
        /// InstantiatePrefab() , InstatiateSceneObject() で使用するプレハブを指定します
        /// <para>指定した物以外は生成されなくなります。</para>
        /// <para>有効なインスペクタでは変更できないのでコードから変更してください。</para>
        /// </summary>
        public static Dictionary<string, GameObject> PrefabCache
        {
            get { return NetworkCore.ResourceCache; }
            set { NetworkCore.ResourceCache = value; }
        }
        /// <summary>Gets the room we're currently in (null if not in any room).</summary>
        public static Room room
        {
            get { return NetworkCore.GetCurrentRoom(); }
        }

        /// <summary>The local player.</summary>
        public static NormerelPlayer player
        {
            get { return NetworkCore.GetLocalPlayer(); }
        }

        /// <summary>The host of current room, or null if you aren't inside a room.</summary>
        public static NormerelPlayer host
        {
            get
            {
                // When offline the local player is reported as host, so code that checks host
                // still works without a server.
                if (NetworkCore.Offline) return NormerelNetwork.player;
                if (NetworkCore.Peer == null) return null;
                return NetworkCore.Peer.FindPlayer(NetworkCore.Peer.GetHostId());
            }
        }

        /// <summary>Name of the local player.</summary>
        public static string playerName
        {
            get { return NetworkCore.Peer.GetPlayerName(); }
            set { NetworkCore.Peer.SetPlayerName(value); }
        }

        /// <summary>Gets the list of currently connected (to the same room) players.</summary>
        public static NormerelPlayer[] playerList
        {
            get
            {
                if (NetworkCore.Peer == null)
                {
                    // Returns an empty array rather than null, so callers can iterate without a
                    // check.
                    return new NormerelPlayer[0];
                }

                return NetworkCore.Peer.PlayerList;
            }
        }

        /// <summary>List of players other than the local player.</summary>
        public static NormerelPlayer[] otherPlayersList
        {
            get
            {
                if (NetworkCore.Peer == null)
                {
                    return new NormerelPlayer[0];
                }

                // This builds a new filtered array on each read. The local player is left out by
                // its isLocal flag.
                return NetworkCore.Peer.PlayerList.Where(
                     p => (p.isLocal == false)).ToArray();
            }
        }

        /// <summary>
        /// Result data of SearchPlayers.
        /// It is available when NormerelPlayers are found.
        /// </summary>
        public static List<SearchPlayerData> SearchPlayerList { get; internal set; }
        /// <summary>
        /// !JP:プレイヤー検索の経過時間
        /// </summary>
        public static int SeaechPlayersElapsedTime
        {
            get { return (NetworkCore.Peer != null) ? NetworkCore.Peer.GetSearchElapsedMs() : 0; }
        }

        /// <summary>Offline mode flag.</summary>
        public static bool offline
        {
            get { return NetworkCore.Offline; }
            set { NetworkCore.SetConnected(value); }
        }

        /// <summary>Groups from which receiving is enabled.</summary>
        public static int[] AllowReceivingGroup
        {
            // These return null, not an empty array, when there is no peer.
            get { return (NetworkCore.Peer != null) ? NetworkCore.Peer.GetActiveGroups() : null; }
        }

        /// <summary>Groups to which sending is blocked.</summary>
        public static int[] BlockSendingGroup
        {
            get { return (NetworkCore.Peer != null) ? NetworkCore.Peer.GetBlockedGroups() : null; }
        }

        /// <summary>Can only be changed while not in a room.</summary>
        public static bool autoRemoveInLeftRoom
        {
            get { return NetworkCore.SyncEnabled; }
            set
            {
                // The setter silently does nothing while a room exists, so the flag keeps the
                // value it had when the room was entered.
                if (room != null)
                {
                    return;
                }
                NetworkCore.SyncEnabled = value;
            }
        }

        /// <summary>Join the lobby automatically after connecting.</summary>
        public static bool autoJoinLobby
        {
            get { return NormerelNetworkSettings.NormerelServerSettings.EnableAutoJoinLobby; }
            set { NormerelNetworkSettings.NormerelServerSettings.EnableAutoJoinLobby = value; }
        }

        /// <summary>Enable receiving lobby statistics.</summary>
        public static bool EnableGetLobbyData
        {
            get { return NormerelNetworkSettings.NormerelServerSettings.EnableLobbyStatistics; }
            set { NormerelNetworkSettings.NormerelServerSettings.EnableLobbyStatistics = value; }
        }

        /// <summary>List of lobby data.</summary>
        public static List<LobbyData> LobbyDataList
        {
            get { return (NetworkCore.Peer != null) ? NetworkCore.Peer.LobbyList : null; }
            private set
            {
                if (NetworkCore.Peer != null)
                {
                    NetworkCore.Peer.LobbyList = value;
                }
            }
        }

        /// <summary>True if the local player is in a lobby.</summary>
        public static bool inLobby
        {
            // The peer's LobbyLeavePending flag is set once a lobby is joined and cleared when it is left.
            get { return NetworkCore.Peer != null && NetworkCore.Peer.LobbyLeavePending; }
        }

        /// <summary>The current lobby.</summary>
        public static LobbyInfo lobby
        {
            get { return (NetworkCore.Peer != null) ? NetworkCore.Peer.GetCurrentLobby() : null; }
            set
            {
                if (NetworkCore.Peer != null)
                {
                    NetworkCore.Peer.SetCurrentLobby(value);
                }
            }
        }

        /// <summary>Number of updates sent per second.</summary>
        public static int sendRate
        {
            // Updates per second are stored as a millisecond interval, so the getter and setter
            // divide 1000 by each other. Example: a sendRate of 20 stores 50, and reading it back
            // gives 20. Integer division loses precision, so a sendRate of 30 stores 33 and reads
            // back as 30. Any value above 1000 stores 0, and the next read then divides by zero.
            get { return 1000 / NetworkCore.SendRateLimit; }
            set
            {
                // The setter divides by value, so setting zero throws. The new interval is also
                // copied to the bridge so the update loop uses it at once, as long as the bridge
                // exists.
                NetworkCore.SendRateLimit = 1000 / value;
                if (NetworkCore.Bridge != null)
                {
                    NetworkCore.Bridge.intervalUpdate = NetworkCore.SendRateLimit;
                }
            }
        }

        /// <summary>
        /// Number of stream synchronization updates per second.
        /// </summary><see cref="sendRate"/>
        public static int updateStreamRate
        {
            // This uses the same millisecond conversion as sendRate. Example: a value of 10 stores
            // 100 and reads back as 10. Setting zero throws, and any value above 1000 stores 0, so
            // the next read divides by zero.
            get { return 1000 / NetworkCore.MaxMessagesPerSend; }
            set
            {
                // The new interval is copied into the bridge's serialize interval, so stream
                // updates pick up the change without a restart.
                NetworkCore.MaxMessagesPerSend = 1000 / value;
                if (NetworkCore.Bridge != null)
                {
                    NetworkCore.Bridge.intervalSerializeUpdate = NetworkCore.MaxMessagesPerSend;
                }
            }
        }

        /// <summary>
        /// Defines if incoming messages are dispatched or not.
        /// </summary>
        public static bool isMessageQueueRunning
        {
            get { return NetworkCore.KeepAlive; }
            // The getter reads KeepAlive, while the setter calls SetOfflineMode.
            set { NetworkCore.SetOfflineMode(value); }
        }

        /// <summary>
        /// 同期時刻[単位 s]
        /// </summary> 
        public static double syncTime
        {
            get
            {
                if (NetworkCore.Offline)
                {
                    // When offline there is no server clock, so the local Unity time in seconds
                    // stands in for it.
                    return Time.time;
                }
                if (NetworkCore.Peer != null)
                {
                    // The timestamp is read as an unsigned value before scaling, so a negative int
                    // from wraparound still gives a positive time. Example: 1500 becomes 1.5
                    // seconds.
                    var sTime = (uint)((IServerClock)NetworkCore.Peer).GetServerTimestamp();
                    return (sTime) / 1000d;
                }
                else
                {
                    Debug.LogError("Error: networkingPeer is null.");
                    return Time.time;
                }
            }
        }

        /// <summary>サーバの時刻を[単位(1/1000)s]で返します</summary> 
        public static int ServerTimestamp
        {
            get
            {
                // When offline this returns Environment.TickCount, which counts milliseconds since
                // the machine started and can be negative after it wraps. It is on a different
                // base from syncTime's offline value of Time.time.
                if (NetworkCore.Offline) return Environment.TickCount;
                return ((IServerClock)NetworkCore.Peer).GetServerTimestamp();
            }
        }
        /// <summary>
        /// True if this client is the host.
        /// </summary>
        public static bool isHost
        {
            get
            {
                return NetworkCore.IsHost();
            }
        }

        /// <summary>True if the local player is in a room.</summary>
        public static bool inRoom
        {
            get { return NormerelNetwork.connectionStateDetailed == PeerState.Joined; }
        }

        /// <summary>Count of players currently looking for a room.</summary>
        public static int playerCountInServer
        {
            // These counters call Peer without a null check, so they throw when not connected.
            get { return NetworkCore.Peer.GetServerPlayerCount(); }
        }

        /// <summary>Count of players currently in room (including this client).</summary>
        public static int playerCountInRoom
        {
            get { return NetworkCore.Peer.GetServerLimit(); }
        }

        /// <summary>Count of players currently in the game or searching for one (useful in matchmaking).</summary>
        public static int playerCountInGame
        {
            // This is the sum of the two counts that playerCountInRoom and playerCountInServer
            // report.
            get { return NetworkCore.Peer.GetServerLimit() + NetworkCore.Peer.GetServerPlayerCount(); }
        }

        /// <summary>Count of rooms currently in use.</summary>
        public static int roomCount
        {
            get { return NetworkCore.Peer.GetServerRoomCount(); }
        }
        /// <summary>
        /// Prefab pool used when instantiating objects.
        /// </summary>
        public static IMunPrefabPool ObjectPool
        {
            get
            {
                if (NetworkCore.Peer == null) return null;
                return NetworkCore.Peer.PrefabPool;
            }
            set { if (NetworkCore.Peer != null) NetworkCore.Peer.PrefabPool = value; }
        }

        #region PreSetting

        /// <summary>
        /// Connect to the server.
        /// </summary>
        /// <param name="gameVersion">Version of your game, separate playerbases for each version of your game.</param>
        /// <param name="customAuthData">Custom Auth Data</param>
        /// <returns>Connecting.</returns>
        public static bool ConnectServer(string gameVersion, Hashtable customAuthData = null)
        { 
            return NetworkCore.ConnectWithAuth( gameVersion, customAuthData );
        }

        /// <summary>
        /// Disconnect from the server.
        /// </summary>
        public static void DisconnectServer()
        {
            // Online, GetSessionMode disconnects the peer itself. Offline, this clears the room, sets
            // the peer to Disconnecting, then raises a Disconnect status so the usual disconnect
            // handling runs.
            NetworkCore.SessionMode connectmode = NetworkCore.GetSessionMode();
            if (connectmode == NetworkCore.SessionMode.OfflineMode)
            {
                NetworkCore.SetConnected(false);
                NetworkCore.CurrentRoom = null;
                NetworkCore.Peer.ChangePeerState(PeerState.Disconnecting);
                ((MultiplayerPeer)NetworkCore.Peer).HandleStatusChange(StatusCode.Disconnect);
            }
        }

        /// <summary>
        /// Search players.
        /// </summary>
        /// <param name="playerToSearch">SearchPlayer(Player ID, User ID, Nickname), if null all players.</param>
        /// <returns>Searching.</returns>
        public static bool SearchPlayers(string[] playerToSearch)
        {
            // when offline , return false.
            if (NetworkCore.Offline)
            {
                return false;
            }

            if (NetworkCore.Peer == null)
            {
                return false;
            }

            return ((MultiplayerPeer)NetworkCore.Peer).StartPlayerSearch(playerToSearch);
        }

        /// <summary>
        /// Creates a uniquely named room on the server it is connected to.
        /// Creates a room with default settings. Use this overload when you aren't interested in customizing the room settings.
        /// </summary>
        /// <param name="roomName">Unique name of the room to create.</param>
        /// <returns>If the room creation quest is sent.</returns>
        /// <see cref="PelnoTia.RoomSettings"/>
        public static bool CreateRoom(string roomName)
        {
            return CreateRoom(roomName, null, null);
        }

        /// <summary>
        /// Creates a uniquely named room on the server it is connected to.
        /// </summary>
        /// <param name="roomName">Unique name of the room to create.</param>
        /// <param name="roomSettings">Settings for the room. Use null to use the default-settings.</param>
        /// <param name="lobbyInfo">The settings of Lobby where we want to create a room</param>
        /// <returns>If the room creation quest is sent.</returns>
        /// <see cref="PelnoTia.RoomSettings"/>
        public static bool CreateRoom(string roomName, RoomSettings roomSettings, LobbyInfo lobbyInfo)
        {
            return NetworkCore.CreateOrJoinRoom(roomName, roomSettings, lobbyInfo, NetworkCore.Offline);
        }

        /// <summary>
        /// Join a room by name.
        /// </summary>
        /// <param name="roomName">Unique name of the room to join.</param>
        /// <returns>If the operation got queued and will be sent.</returns>
        public static bool JoinRoom(string roomName)
        {
            var result = NetworkCore.TryJoinRoom(roomName, null);
            switch (result)
            {
                case NetworkCore.RoomJoinResult.Ready:
                    // Ready means a network request still has to be sent. Joined means the join
                    // was already done locally, for example offline. Any other result is reported
                    // as failure.
                    return ((MultiplayerPeer)NetworkCore.Peer).SendJoinRequest(new ConnectRequest { RoomName = roomName, PlayerParameters = NetworkCore.GetLocalPlayer().customParameters });
                case NetworkCore.RoomJoinResult.Joined:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Will attempt to create a room if it doesn't exist.
        /// </summary>
        /// <param name="roomName">Name of a room to join or to create.</param>
        /// <param name="roomSettings">Settings for the room. Use null to use the default-settings.</param>
        /// <param name="lobbyInfo">Lobby Info</param>
        /// <returns>If the operation got queued and will be sent.</returns>
        public static bool JoinOrCreateRoom(string roomName, RoomSettings roomSettings, LobbyInfo lobbyInfo)
        {
            var result = NetworkCore.TryJoinRoom(roomName, roomSettings);
            switch (result)
            {
                case NetworkCore.RoomJoinResult.Ready:
                    // CreateIfNotExists lets the server create the room when no room of this name
                    // exists. The local player's custom parameters are sent along with the
                    // request.
                    return ((MultiplayerPeer)NetworkCore.Peer).SendJoinRequest(new ConnectRequest { RoomName = roomName, RoomSettings = roomSettings, Lobby = ConnectRequest.FromLobby(lobbyInfo), CreateIfNotExists = true, PlayerParameters = NetworkCore.GetLocalPlayer().customParameters });
                case NetworkCore.RoomJoinResult.Joined:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Join a random room.
        /// </summary>
        /// <returns>If the operation got queued and will be sent.</returns>
        public static bool JoinRandomRoom()
        {
            return JoinRandomRoom(null, 0, MatchmakingMode.FillRoom);
        }

        /// <summary>Join a random, available room, providing conditions as filter.</summary>
        /// <param name="expectedCustomRoomParameters">Set values to limit search for rooms with custom-room-parameters, that client can expect.</param>
        /// <param name="expectedMaxPlayers">Filter for rooms that match a particular maximum player count.</param>
        /// <returns>If the operation got queued and will be sent.</returns>
        public static bool JoinRandomRoom(Hashtable expectedCustomRoomParameters, byte expectedMaxPlayers)
        {
            return JoinRandomRoom(expectedCustomRoomParameters, expectedMaxPlayers, MatchmakingMode.FillRoom);
        }
        /// <summary>
        /// Join a random, available room, providing conditions as filter.
        /// </summary>
        /// <param name="expectedCustomRoomParameters">Set values to limit search for rooms with custom-room-parameters, that client can expect.</param>
        /// <param name="expectedMaxPlayers">Filter for rooms that match a particular maximum player count.</param>
        /// <param name="matchingType">Selects one of the available matchmaking algorithms, according to the MatchmakingMode enum.</param>
        /// <param name="lobbyInfo">Lobby Info</param>
        /// <param name="queryLobbyFilter">Filter String. (null if not attaches)</param>
        /// <returns>If the operation got queued and will be sent.</returns>
        public static bool JoinRandomRoom(Hashtable expectedCustomRoomParameters, byte expectedMaxPlayers, MatchmakingMode matchingType, LobbyInfo lobbyInfo = null, string queryLobbyFilter = null)
        {
            // The room name here is only used by TryJoinRoom to decide between an offline join and
            // a network request. The network request carries matchmaking filters instead of a room
            // name.
            var result = NetworkCore.TryJoinRoom("Offline Room", null);
            switch (result)
            {
                case NetworkCore.RoomJoinResult.Ready:
                    // A random join is sent as an AuthRequest that carries the filters, not as a
                    // ConnectRequest.
                    return ((MultiplayerPeer)NetworkCore.Peer).SendAuthRequest(new AuthRequest { ExpectedParameters = expectedCustomRoomParameters, ExpectedMaxPlayers = expectedMaxPlayers, MatchingType = matchingType, Lobby = lobbyInfo, LobbyFilter = queryLobbyFilter });
                case NetworkCore.RoomJoinResult.Joined:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Join Lobby.
        /// </summary>
        /// <returns>Join Lobby</returns>
        public static bool JoinLobby()
        {
           return JoinLobby(null);
        }

        public static bool JoinLobby(LobbyInfo lobbyInfo)
        {
            if (!NetworkCore.IsOnline())
            {
                return false;
            }

            if (NetworkCore.Peer == null)
            {
                return false;
            }
            // Lobby operations are only sent while connected to the self or lobby server.
            // Elsewhere the call returns false.
            if (NetworkCore.Peer.GetCurrentServer() == ServerConnection.SelfServer
                || NetworkCore.Peer.GetCurrentServer() == ServerConnection.LobbyServer)
            {
                // A null argument means the default lobby.
                LobbyInfo op = (null != lobbyInfo) ? lobbyInfo : LobbyInfo.Default;
                bool status = ((IOperationSender)NetworkCore.Peer).JoinLobby(op);
                if (status)
                {
                    // The current lobby is only recorded when the request was queued, so a failed
                    // send leaves the previous lobby in place.
                    NetworkCore.Peer.SetCurrentLobby(op);
                }
                return status;
            }

            return false;
        }

        /// <summary>
        /// Leave the lobby.
        /// </summary>
        /// <returns>If the operation got queued and will be sent..</returns>
        public static bool LeaveLobby()
        {
            if (NetworkCore.Peer == null)
            {
                return false;
            }

            if (NetworkCore.Peer.GetCurrentServer() == ServerConnection.SelfServer
                || NetworkCore.Peer.GetCurrentServer() == ServerConnection.LobbyServer)
            {
                if (NetworkCore.IsOnline())
                {
                    return ((IOperationSender)NetworkCore.Peer).LeaveLobby();
                }
            }

            return false;
        }

        /// <summary>
        /// Leave current Room.
        /// </summary>
        /// <returns>If the operation got queued and will be sent.</returns>
        public static bool LeaveRoom()
        {
            Debug.Log("NetworkingPeer.LeaveRoom()");

            // offline check
            if (NetworkCore.Offline)
            {
                // When offline no server is involved, so the room is cleared and OnLeftRoom is
                // raised on all behaviours right here.
                NetworkCore.CurrentRoom = null;
                MultiplayerPeer.NotifyAllBehaviours(NormerelNetworkingMessage.OnLeftRoom, new object[0]);

                return true;
            }

            if (NetworkCore.Peer == null)
                return false;
            return ((IOperationSender)NetworkCore.Peer).LeaveRoom();
        }

        /// <summary>
        /// Get room data.
        /// </summary>
        /// <remarks>
        /// Get rooms from the server
        /// </remarks>
        public static RoomData[] GetRoomData()
        {
            if (NetworkCore.Offline)
            {
                return new RoomData[0];
            }
            if (NetworkCore.Peer == null)
            {
                return new RoomData[0];
            }

            return NetworkCore.Peer.RoomList.Values.ToArray();
        }

        #endregion

        #region IN Room API

        /// <summary>
        /// Manually allocates a NormerelView ID. Use this for objects you load instead of instantiating.
        /// </summary>
        /// <returns>Granted view id.</returns>
        public static int AssignViewID()
        {
            return NetworkCore.ReserveViewId();
        }
        /// <summary>
        /// Manually allocates a NormerelView ID as a SceneObject. Only the Host can do this.
        /// </summary>
        /// <returns>Granted view id.</returns>
        public static int AssignSceneViewID()
        {
            if (!isHost)
            {
                Debug.LogError("Only the Host can AssignSceneViewID(). Check NormerelNetwork.isHost!");
                return -1;
            }
            // Owner 0 marks the ID as a scene object. -1 means no ID was free and is passed on
            // without being recorded.
            int id = NetworkCore.AllocateViewId(0);
            if (-1 == id) return -1;
            // The ID is recorded so that UnassignViewID can release it later.
            NetworkCore.AllocatedViewIds.Add(id);
            return id;
        }

        /// <summary>Releases a view id assigned by AssignSceneViewID.</summary>
        /// <param name="viewID"></param>
        public static void UnassignViewID(int viewID)
        {
            NetworkCore.AllocatedViewIds.Remove(viewID);
        }

        /// <summary>
        /// Instantiate a prefab over the network.
        /// </summary>
        /// <param name="prefabName">Name of the Prefab to instantiate.</param>
        /// <param name="position">Position Vector3 to instantiate the GameObject.</param>
        /// <param name="rotation">Position Quaternion to set the GameObject.</param>
        /// <param name="group">The group Id (to filter events for groups/objects).</param>
        /// <returns>The GameObject acquired, or null.</returns>
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
        {
            return NormerelNetwork.Instantiate(prefabName, position, rotation, group, null);
        }

        /// <summary>
        /// Instantiate a prefab over the network.
        /// </summary>
        /// <param name="prefabName">Name of the Prefab to instantiate.</param>
        /// <param name="position">Position Vector3 to instantiate the GameObject.</param>
        /// <param name="rotation">Position Quaternion to set the GameObject.</param>
        /// <param name="group">The group Id (to filter events for groups/objects).</param>
        /// <param name="data">Optional instantiation data (transmitted with ViewID and other automatic values).</param>
        /// <returns>The GameObject acquired, or null.</returns>
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
        {
            return NetworkCore.InstantiateObject(prefabName, position, rotation, group, data, false);
        }

        /// <summary>
        /// Instantiate Prefabs as scene objects.
        /// </summary>
        /// <param name="prefabName">Name of the Prefab to instantiate.</param>
        /// <param name="position">Position Vector3 to instantiate the GameObject.</param>
        /// <param name="rotation">Position Quaternion to set the GameObject.</param>
        /// <param name="group">The group Id (to filter events for groups/objects).</param>
        /// <param name="data">Optional instantiation data (transmitted with ViewID and other automatic values).</param>
        /// <returns></returns>
        public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
        {
            return NetworkCore.InstantiateObject(prefabName, position, rotation, group, data, true);
        }

        /// <summary>Send a message to the server immediately.</summary>
        /// <remarks>
        /// Call this to put something onto the
        /// server, outside of the regular timed updates. 
        /// </remarks>
        public static bool SendStream()
        {
            if (!NetworkCore.IsOnline())
            {
                return false;
            }
            if (NetworkCore.Peer == null)
            {
                return false;
            }

            return ((IOperationSender)NetworkCore.Peer).SendStream();
        }

        /// <summary>
        /// Remove any player from a room. To do so, this client must be room host.
        /// </summary>
        public static bool Kick(NormerelPlayer kickPlayer)
        {
            if (!NetworkCore.IsOnline())
            {
                return false;
            }
            if (kickPlayer == null)
            {
                return false;
            }

            // Checks the local player's own host flag. The kick is then a reliable event with code
            // 203 sent only to the target player's ID.
            if (!NormerelNetwork.player.isHost)
            {
                return false;
            }

            if (NetworkCore.Peer == null)
            {
                return false;
            }
            SendOptions options = new SendOptions();
            options.TargetIds = new int[] { kickPlayer.ID };
            return ((IOperationSender)NetworkCore.Peer).SendEvent(203, null, true, options);
        }

        /// <summary>
        /// Change host of room. To do so, this client must be room host.
        /// </summary>
        /// <param name="hostPlayer">NormerelPlayer to be host.</param>
        /// <returns>Change host or not.</returns>
        public static bool ChangeHost(NormerelPlayer hostPlayer)
        {
            if (!NetworkCore.IsOnline() || !inRoom || NetworkCore.Offline)
            {
                return false;
            }

            if (NetworkCore.Peer == null)
            {
                return false;
            }

            // With a server-side host, the host property 248 is changed conditionally. The
            // expected value is the current host ID, so the change fails if another client has
            // moved the host in the meantime.
            if (room.serverSideHost)
            {
                Hashtable changeHostProperties = new Hashtable();
                // hostPlayer is not null-checked, so a null player throws here or in the transfer.
                changeHostProperties[(byte)248] = hostPlayer.ID;
                Hashtable expectedProperties = new Hashtable();
                expectedProperties[(byte)248] = NetworkCore.Peer.GetHostId();

                return ((IOperationSender)NetworkCore.Peer).SetRoomProperties(changeHostProperties, expectedProperties, false);
            }
            else
            {
                // Without a server-side host, only the current host can hand the role over, and it
                // does so directly.
                if (isHost)
                {
                    return NetworkCore.Peer.TransferHost(hostPlayer.ID, true);
                }
            }

            return false;
        }

        /// <summary>
        /// Destroy GameObject(NormerelView). 
        /// </summary> 
        public static void Destroy(NormerelView targetView)
        {
            if (null != NetworkCore.Peer)
            {
                // The second argument is true when not in a room, so the removal stays local.
                NetworkCore.Peer.RemoveInstantiated(targetView.gameObject, !inRoom);
            }
        }

        /// <summary>
        /// Destroy GameObject(GameObject). 
        /// </summary>
        public static void Destroy(GameObject targetGo)
        {
            if (null != NetworkCore.Peer)
            {
                NetworkCore.Peer.RemoveInstantiated(targetGo, !inRoom);
            }
        }

        /// <summary>
        /// Remove Player's All objects in Scene. 
        /// </summary>
        /// <param name="targetPlayer"></param>
        public static void DestroyPlayer(NormerelPlayer targetPlayer)
        {
            if (targetPlayer == null) return;
            DestroyPlayer(targetPlayer.ID);
        }

        /// <summary>
        /// Remove Player's All objects in Scene. 
        /// </summary>
        /// <param name="targetPlayerId"></param>
        public static void DestroyPlayer(int targetPlayerId)
        {
            if (!NetworkCore.IsOnline())
            {
                return;
            }
            //playerに紐付いたオブジェクト一括削除
            if (NetworkCore.Peer == null)
            {
                return;
            }

            // Only the host or the owning player may remove a player's objects. Other callers are
            // ignored without any error.
            if ((NetworkCore.GetLocalPlayer().isHost) || (NetworkCore.GetLocalPlayer().ID == targetPlayerId))
            {
                NetworkCore.Peer.RemovePlayerObjects(targetPlayerId, false);
            }
        }
        /// <summary>
        /// Remove all instantiated objects in Scene. Host only.
        /// </summary>
        public static void DestroyAll()
        {
            if (null != NetworkCore.Peer)
            {
                if (isHost)
                {
                    NetworkCore.Peer.NotifyReconnectState(false);
                }
            }
        }

        /// <summary>
        /// Remove RPC-calls that were done by a specific player. 
        /// </summary>
        /// <param name="targetPlayer"></param>
        public static void RemoveRPCs(NormerelPlayer targetPlayer)
        {
            if (!NetworkCore.IsOnline())
            {
                return;
            }

            // A player's cached RPCs can be removed only by that player or by the host.
            // targetPlayer must not be null.
            if (!targetPlayer.isLocal && !isHost)
            {
                return;
            }
            if (NetworkCore.Peer == null)
            {
                return;
            }
            NetworkCore.Peer.RemoveFromRoomCache(targetPlayer.ID);

        }

        /// <summary>
        /// Remove RPC-calls that were done by a specific NormerelView. 
        /// </summary>
        /// <param name="targetNormerelView"></param>
        public static void RemoveRPCs(NormerelView targetNormerelView)
        {
            if (!NetworkCore.IsOnline())
            {
                return;
            }
            if (NetworkCore.Peer == null)
            {
                return;
            }
            NetworkCore.Peer.RequestViewRemoval(targetNormerelView);
        }

        /// <summary>
        /// Remove RPC-calls that were done in a specific group.
        /// </summary>
        /// <param name="targetGroup">The Group to clean up.</param>
        public static void RemoveRPCsInGroup(int targetGroup)
        {
            if (!NetworkCore.IsOnline())
            {
                return;
            }
            if (NetworkCore.Peer == null)
            {
                return;
            }
            NetworkCore.Peer.RemoveViewsInGroup(targetGroup);
        }

        /// <summary>
        /// Remove object hidded in Heirarchy. not used on normal.
        /// </summary>
        public static void CleanupMunHideInHierarchyObject()
        {
            MultiplayerPeer.ResetNetworking();
        }
        #endregion

        #region Broadcast API(Rooms)

        /// <summary>
        /// Send Voice to veiwer's targetIds.
        /// </summary>
        /// <param name="view">送信元のNormerelView</param>
        /// <param name="target">target</param>
        /// <param name="targetIds">targetids</param>
        /// <param name="parameters">This paramater is binded</param>
        /// <param name="voice">The target of Voice</param>
        public static void SendVoice(
            NormerelView view
            , NormerelTargets target
            , int[] targetIds
            , object[] parameters
            , byte[] voice
        )
        {
            // The public overload always sends reliably and without encryption.
            SendVoice(view, target, targetIds, true, false, parameters, voice);
        }

        /// <summary>
        /// Send Voice to veiwer's targetIds.
        /// </summary>
        /// <param name="view">送信元のNormerelView</param>
        /// <param name="target">target</param>
        /// <param name="targetIds">targetids</param>
        /// <param name="reliable">True:The sender expects a response from the receiver, False:The sender does not expect a response from the recipient</param>
        /// <param name="encrypt">true:encrypt, false:No encry</param>
        /// <param name="parameters">This paramater is binded</param>
        /// <param name="voice">The target of Voice</param>
        internal static void SendVoice(
            NormerelView view
            , NormerelTargets target
            , int[] targetIds
            , bool reliable
            , bool encrypt
            , object[] parameters
            , byte[] voice
        )
        {
            if (!NetworkCore.IsOnline())
            {
                return;
            }

            if (null == NormerelNetwork.room)
            {
                return;
            }

            if (NetworkCore.Peer == null)
            {
                return;
            }

            // While reconnecting, Host-targeted sends take a separate call path. Both branches
            // currently pass the same arguments.
            if (NetworkCore.Peer.GetIsReconnecting() &&
                target == NormerelTargets.Host
            )
            {
                NetworkCore.Peer.SendViewMessage(
                    view, NormerelTargets.Host
                    , targetIds
                    , reliable
                    , encrypt
                    , parameters
                    , voice
                );
            }
            else
            {
                NetworkCore.Peer.SendViewMessage(
                    view, target
                    , targetIds
                    , reliable
                    , encrypt
                    , parameters
                    , voice
                );
            }
        }

        /// <summary>
        /// Can call an RPC method on remote clients of this room.
        /// </summary>
        /// <param name="view">送信元のNormerelView</param>
        /// <param name="methodName">送りたい相手のメソッド名</param>
        /// <param name="target">target</param>
        /// <param name="targetIds">targetids</param>
        /// <param name="reliable">True:The sender expects a response from the receiver, False:The sender does not expect a response from the recipient</param>
        /// <param name="encrypt">true:encrypt, false:No encry</param>
        /// <param name="parameters">This paramater is binded</param>
        internal static void RPC(
            NormerelView view
          , string methodName
          , NormerelTargets target
          , int[] targetIds
          , bool reliable
          , bool encrypt
          , params object[] parameters
        )
        {
            if (!NetworkCore.IsOnline())
            {
                return;
            }

            if (null == NormerelNetwork.room)
            {
                return;
            }
            if (NetworkCore.Peer == null)
            {
                return;
            }

            if (NetworkCore.Peer.GetIsReconnecting() &&
                target == NormerelTargets.Host
            )
            {
                NetworkCore.Peer.SendViewRpc(
                    view
                    , methodName
                    , NormerelTargets.Host
                    , targetIds
                    , reliable
                    , encrypt
                    , parameters
                );
            }
            else
            {
                NetworkCore.Peer.SendViewRpc(
                    view
                    , methodName
                    , target
                    , targetIds
                    , reliable
                    , encrypt
                    , parameters
                );
            }
        }

        /// <summary>
        /// Can call an RPC method on a specific player of this room.
        /// </summary>
        /// <remarks>
        /// ターゲットはPlayerIDで指定する
        /// </remarks>
        /// <param name="view">送信元のNormerelView</param>
        /// <param name="methodName">送りたい相手のメソッド名</param>
        /// <param name="targetPlayer">送信先のplayer</param>
        /// <param name="reliable">True:The sender expects a response from the receiver, False:The sender does not expect a response from the recipient</param>
        /// <param name="encrypt">true:encrypt, false:No encry</param>
        /// <param name="parameters">This paramater is binded</param>
        internal static void RPC(
            NormerelView view
          , string methodName
          , NormerelPlayer targetPlayer
          , bool reliable
          , bool encrypt
          , params object[] parameters
        )
        {
            if (!NetworkCore.IsOnline())
            {
                return;
            }

            if (null == NormerelNetwork.room)
            {
                return;
            }
            if (null == NormerelNetwork.player)
            {
                return;
            }

            if (NetworkCore.Peer == null)
            {
                return;
            }

            NetworkCore.Peer.SendViewRpcToPlayer(
                view
                , methodName
                , targetPlayer
                , reliable
                , encrypt
                , parameters
            );
        }

        /// <summary>
        /// PlayerのCustomParametersをセットする<br/>
        /// CustomParametersはルーム選択時やロビーで使用するparameterです。
        /// </summary>
        /// <param name="playerParameters"></param>
        public static void SetPlayerCustomParameters(Hashtable playerParameters)
        {
            if (playerParameters == null)
            {
                playerParameters = new Hashtable();
                // A null argument becomes a table that sets every existing key to null, which
                // clears all custom parameters.
                foreach (string k in NetworkCore.GetLocalPlayer().customParameters.Keys)
                {
                    playerParameters[k] = null;
                }
            }

            // Inside a room the parameters go through SetCustomParameters so they are synced.
            // Outside a room only the local cache is updated, ready for the next join.
            if ((null != NetworkCore.GetCurrentRoom()) && NetworkCore.GetCurrentRoom().isLocalClientInside)
            {
                // room時更新。
                NetworkCore.GetLocalPlayer().SetCustomParameters(playerParameters, null, false);
            }
            else
            {
                // 非Room時更新。
                NetworkCore.GetLocalPlayer().UpdateCacheParameters(playerParameters);
            }
        }

        /// <summary>
        /// Enables or disables receiving on a (filtered) group.
        /// </summary>
        /// <param name="group">The group Id to change. 0 is the "all groups" value. 1 is the default group.</param>
        /// <param name="enabled">False will disable receiving/getting events for that group.</param>
        public static void SetReceivingEnabled(int group, bool enabled)
        {
            if (!NetworkCore.IsOnline())
            {
                return;
            }

            if (NetworkCore.Peer == null)
            {
                return;
            }

            NetworkCore.Peer.SetGroupEnabled(group, enabled);
        }

        /// <summary>
        /// Enables or disables receiving for any number of groups.
        /// </summary>
        /// <param name="enableGroups">Groups to enable.</param>
        /// <param name="disableGroups">Groups to disable.</param>
        public static void SetReceivingEnabled(int[] enableGroups, int[] disableGroups)
        {
            if (!NetworkCore.IsOnline())
            {
                return;
            }

            if (NetworkCore.Peer == null)
            {
                return;
            }

            NetworkCore.Peer.UpdateGroupFilters(enableGroups, disableGroups);
        }

        /// <summary>
        /// Enables or disables sending on a (filtered) group.
        /// </summary>
        /// <param name="group">The group Id to change. 0 is the "all groups" value. 1 is the default group.</param>
        /// <param name="enabled">False will disable sending/emitting events for that group.</param>
        public static void SetSendingEnabled(int group, bool enabled)
        {
            if (!NetworkCore.IsOnline())
            {
                return;
            }

            if (NetworkCore.Peer == null)
            {
                return;
            }

            // The enabled flag is passed straight to SetGroupBlocked.
            NetworkCore.Peer.SetGroupBlocked(group, enabled);
        }

        /// <summary>
        /// Enables or disables sending for any number of groups.
        /// </summary>
        /// <param name="enableGroups">Groups to enable.</param>
        /// <param name="disableGroups">Groups to disable.</param>
        public static void SetSendingEnabled(int[] enableGroups, int[] disableGroups)
        {
            if (!NetworkCore.IsOnline())
            {
                return;
            }

            if (NetworkCore.Peer == null)
            {
                return;
            }
            NetworkCore.Peer.UpdateBlockedGroups(enableGroups, disableGroups);
        }

        /// <summary>
        /// Sets level prefix for newly instantiated GameObjects and their components.
        /// </summary>
        /// <param name="prefix"></param>
        public static void SetLevelPrefix(short prefix)
        {
            if (!NetworkCore.IsOnline())
            {
                return;
            }

            if (NetworkCore.Peer != null)
            {
                NetworkCore.Peer.SetLevelPrefix(prefix);
            }
        }

        /// <summary>Loads a level by index or scene name by string.</summary>
        public static void LoadLevel(object level)
        {
            // Only a scene name or a build index is accepted. Anything else is logged and ignored.
            if (level is string || level is int)
            {
                // Dispatch of incoming messages is paused while the level loads, so messages are
                // not handled during the scene change, then resumed afterwards. AutoJoinEnabled is
                // set before the load. Peer must not be null.
                NetworkCore.SetOfflineMode(false);
                NetworkCore.Peer.AutoJoinEnabled = true;
                NetworkCore.LoadLevel(level);
                NetworkCore.SetOfflineMode(true);
            }
            else
            {
                Debug.Log("Error: this type of level can't use.");
            }
        }
        #endregion
    }
}
namespace App.Serialization {
    /// <summary>
    /// Options for sending an event.
    /// </summary>
    internal class SendOptions
    {
        /// <summary>Defines if the server should cache the event.</summary>
        public PelnoTia.Definitions.EventCaching CacheMode;
        /// <summary>Code for the event.</summary>
        public byte EventCode;
        /// <summary>The list of players who should receive this event.</summary>
        public int[] TargetIds;
        /// <summary>Collective definition of event target.</summary>
        public PelnoTia.Definitions.ReceiverGroup TargetGroup;
        /// <summary>Group of this event.</summary>
        public byte Channel;
        /// <summary>Whether the event is sent reliably.</summary>
        public bool Reliable;
        /// <summary>Whether the event is encrypted.</summary>
        public bool Encrypt;
        /// <summary>Create an empty SendOptions.</summary>
        public SendOptions() { }
        /// <summary>Default options.</summary>
        public static readonly SendOptions Default = new SendOptions();
    }
}
