using System; 
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Private;
using PelnoTia;
using AlneTec;

namespace App.Serialization
{
	[EditorBrowsable(EditorBrowsableState.Never)]  	
	public partial class NetworkCore
	{
		/// <summary>
		/// イベント受信用コールバック。
		/// </summary>
		internal static EventCallback Callback;

		internal static NetworkingPeer Peer;

		protected internal static NormerelBridgeBase Bridge;

		/// <summary>
		/// プレイヤー名。
		/// </summary>
		protected internal static string PlayerName;

		/// <summary>
		/// connect to the offline mode if true
		/// </summary>
		protected internal static bool Offline;

		protected internal static bool JoinRequired;

		/// <summary>
		/// Room object of NormerelNetwork controled
		/// </summary>
		protected internal static Room CurrentRoom;

		protected internal static bool SyncEnabled;

		protected internal static int SendRateLimit;

		protected internal static int MaxMessagesPerSend;

		protected internal static bool KeepAlive;

		protected internal static int PersonalIdCursor;

		protected internal static int SceneIdCursor;

		/// <summary>
		/// indicats if this client automatically loads a scene that the master client loaded
		/// </summary>
		protected internal static bool AutoSyncScene;

		/// <summary>
		/// Automatically stored level index when NormerelNetwork.LoadLevel is used while NormerelNetwork.automaticallySyncScene is true.
		/// </summary>
		protected internal static int SyncSceneBuildIndex;

		/// <summary>
		/// Automatically stored level name when NormerelNetwork.LoadLevel is used while NormerelNetwork.automaticallySyncScene is true.
		/// </summary>
		protected internal static string SyncSceneName;

		protected internal static bool CacheResources;

		protected internal static Dictionary<String, GameObject> ResourceCache;		// used items by path as string

		protected internal static List<int> AllocatedViewIds;

		public NetworkCore()
		{
		}

		static NetworkCore()
		{
			// A no-op default lets the callback be invoked before anyone subscribes, without a
			// null check.
			Callback = dummyReadOnlyArray;

			Offline = false;
			JoinRequired = true;
			CurrentRoom = null;
			SyncEnabled = true;
			SendRateLimit = 50;
			MaxMessagesPerSend = 100;
			KeepAlive = true;
			PersonalIdCursor = 0;
			SceneIdCursor = 0;
			AutoSyncScene = false;
			SyncSceneBuildIndex = 0;
			SyncSceneName = string.Empty;
			CacheResources = true;
			ResourceCache = new Dictionary<string, GameObject>();
			AllocatedViewIds = new List<int>();

			// Outside play mode (editor loading) no peer is created, so Peer stays null and
			// callers must handle that.
			if (!Application.isPlaying)
			{
				return;
			}

			if (Peer == null)
			{
				Peer = MultiplayerPeer.CreatePeer(string.Empty);
			}
			
		}

		/// <summary>
		/// Creation normerelBridge
		/// </summary>
		/// 
		protected static void EnsureBridge()
		{
			if (!Application.isPlaying)
			{
				return;
			}

			if (Bridge == null)
			{
				GameObject obj = null;
				GameObject tmpBridge;
				// Reuses any existing bridge object, including inactive or hidden ones, so at most
				// one bridge is added per run.
				foreach (UnityEngine.Object obj1 in Resources.FindObjectsOfTypeAll(typeof(GameObject)))
				{
					tmpBridge = ((GameObject)obj1);
					Bridge = tmpBridge.GetComponent<PelnoTia.NormerelBridgeBase>();
					if (Bridge != null)
					{
						obj = tmpBridge;
						break;
					}
				}

				// If none was found, a new object is created; obj is non-null on both paths before
				// it is renamed and hidden.
				if (Bridge == null)
				{
					obj = new GameObject();
					Bridge = obj.AddComponent<PelnoTia.NormerelBridgeBase>();
				}

				obj.name = PrivateClass.a();
				obj.hideFlags = HideFlags.HideInHierarchy;
			}
		}


		/// <summary>
		/// Check whether exist Network connection-partner.
		/// </summary>
		/// <returns>Return true if exist connection-partner.</returns>
		static internal bool IsOnline()
		{
			if (Peer == null)
			{
				return false;
			}

			// Offline mode always counts as online; otherwise a connect still waiting for its
			// notification counts as not online.
			return (Offline || (!Peer.PendingConnectNotify && IsPeerConnected()));
		}

		/// <summary>
		/// Get connect-server info.
		/// </summary>
		/// <param name="address">Server address.</param>
		/// <param name="port">Server port.</param>
		static internal void GetDefaultServerAddress(out string address, out ushort port)
		{
			address = SettingsBase.DefaultServerAddress;
			port = SettingsBase.DefaultServerPort;
		}


		/// <summary>
		/// Check whether disconnected.
		/// </summary>
		/// <returns>Return false if disconnected.</returns>
		static protected internal bool IsPeerConnected()
		{
			// Any state other than these four counts as connected, so a newly added intermediate
			// state would be treated as connected.
			return Peer.GetPeerState() != PeerState.PeerCreated && Peer.GetPeerState() != PeerState.Disconnected &&
					Peer.GetPeerState() != PeerState.Disconnecting && Peer.GetPeerState() != PeerState.ConnectingToNameServer;
		}
		
		/// <summary>
		/// Get local player.
		/// </summary>
		/// <returns>Return local player.</returns>
		static protected internal NormerelPlayer GetLocalPlayer()
		{
			if (Peer == null) 
				return null;

			return Peer.GetLocalPlayer();
		}

		/// <summary>
		/// Set keep-alive sending.
		/// </summary>
		/// <param name="keepAlive">Send acks periodically if true.</param>
		static protected internal void SetOfflineMode(bool keepAlive)
		{
			if (keepAlive)
			{
				NormerelBridgeBase.StartFallbackSendAckThread();
			}

			((IServerClock)Peer).SetSendingOnlyAcks(!keepAlive);
			KeepAlive = keepAlive;
		}
		
		/// <summary>
		/// Check you have joined room.
		/// </summary>
		/// <returns>Return true if you have joined room.</returns>
		static protected internal bool IsSessionActive()
		{
			if (IsOnline() == false)
			{
				return false;
			}

			if (Offline == true)
			{
				return true;
			}

			// Offline returned early, so this reads the live peer state.
			PeerState state = GetPeerState(CurrentRoom);
			if (state == PeerState.ConnectingToMasterserver 
                || state == PeerState.Disconnecting
				|| state == PeerState.Disconnected 
				|| state == PeerState.ConnectingToNameServer 
				|| state == PeerState.Authenticating 
                || state == PeerState.ConnectingToTestServer 
                || state == PeerState.ConnectingToSelfServer 
                || state == PeerState.ConnectingToGameserver 
				|| state == PeerState.Joining 
                || state == PeerState.PeerCreated)
			{
				return false;
			}

			return true;
		}
		
		/// <summary>
		/// Get connection state.
		/// </summary>
		/// <returns>Connection state of current.</returns>
		static protected internal ConnectionState GetConnectionState()
		{
			if (Offline == true)			// offline
			{
				return ConnectionState.Connected;
			}

			switch (((IServerClock)Peer).GetPeerStateValue())
			{
				case PelnoTia.Definitions.PeerStateValue.Disconnected: return ConnectionState.Disconnected;
				case PelnoTia.Definitions.PeerStateValue.Connecting: return ConnectionState.Connecting;
				case PelnoTia.Definitions.PeerStateValue.Connected: return ConnectionState.Connected;
				case PelnoTia.Definitions.PeerStateValue.Disconnecting: return ConnectionState.Disconnecting;
				case PelnoTia.Definitions.PeerStateValue.InitializingApplication: return ConnectionState.InitializingApplication;
				default: return ConnectionState.Disconnected;
			}
		}

		/// <summary>
		/// Get PeerState.
		/// </summary>
		/// <param name="room">Joining room. null if joining system.</param>
		/// <returns>PeerState of current.</returns>
		static protected internal PeerState GetPeerState(Room room)
		{
			if (Offline == true)			// offline
			{
				// In offline mode the state is synthesized: with no room it is the test or master
				// "connected" state, depending on host type, and with a room it is Joined.
				return room == null ?
					NormerelNetworkSettings.NormerelServerSettings.HostType == ServerSettings.MunHostingOption.MunTestServer ? 
						PeerState.ConnectedToTestServer : PeerState.ConnectedToMaster	: PeerState.Joined;
			}

			if (Peer == null)
			{
				return PeerState.Disconnected;
			}

			return Peer.GetPeerState();
		}

		/// <summary>
		/// Set offline mode.
		/// </summary>
		/// <param name="offline">Enable Offline mode if true.</param>
		static protected internal void SetConnected(bool offline)
		{
			// No-op when the mode is unchanged, so notifications are not raised twice.
			if (offline == Offline)
			{
				return;
			}

			// Switching to offline is refused while online; the caller must disconnect first.
			if (offline && IsOnline())
			{
				return;
			}

			if (((IServerClock)Peer).GetPeerStateValue() != PelnoTia.Definitions.PeerStateValue.Disconnected)
			{
				((MultiplayerPeer)Peer).Disconnect();
			}

			Offline = offline;
			
			if (Offline)
			{
				// Offline uses local player ID -1 until a room is created; CreateRoomWithOptions
				// then sets it to 1.
				Peer.SetLocalPlayerId(-1);
				MultiplayerPeer.NotifyAllBehaviours(NormerelNetworkingMessage.OnConnectedToServer, new object[0]);
			}
			else
			{
				CurrentRoom = null;
				Peer.SetLocalPlayerId(-1);
			}
		}

		/// <summary>
		/// Connect to MUN server while using Authentication ID set up by user.
		/// </summary>
		/// <param name="nickName">Designate player name.</param>
		/// <param name="customParameter">Designate player custom parameter. Nullable.</param>
		/// <returns>Return false if already connected.</returns>
		static protected internal bool ConnectWithAuth(string nickName, Hashtable customParameter)
		{
			if (!CanStartConnecting())
			{
				return false;
			}

			// Must run before ConnectToServer so the auth token and name are set on the peer
			// before any connection attempt.
			SetAuthIdAndNickname(nickName);

			return ConnectToServer(nickName, customParameter);
		}

		static private bool CanStartConnecting()
		{
			return ((IServerClock)Peer).GetPeerStateValue() == PelnoTia.Definitions.PeerStateValue.Disconnected && SettingsBase.GetCurrentServerSettings() != null &&
				SettingsBase.GetCurrentServerSettings().HostType != ServerSettings.MunHostingOption.None;
		}

		static private void SetAuthIdAndNickname(string nickName)
		{
			//If Host type is not SELF-SERVER, set authorization id from NormerelNetworkSettings and encrypted characters
			if (SettingsBase.GetCurrentServerSettings().HostType != ServerSettings.MunHostingOption.SelfServer)
			{
				// Only non-self-server hosts take the auth ID from the stored encrypted value; a
				// self server keeps the AuthID it already has.
				SettingsBase.GetCurrentServerSettings().AuthID = NormerelNetworkSettings.Decrypt(SettingsBase.GetCurrentAuthCodeSettings().saveAuthID);
			}

			//Set authorization ID as normal: (MUN server or null)
			Peer.SetAuthToken(SettingsBase.GetCurrentServerSettings().AuthID.Trim());

			//Set user name. If null, set nothing
			if (!string.IsNullOrEmpty(nickName))
			{
				PlayerName = nickName.Trim();
			}
		}

		static private bool ConnectToServer(string nickname, Hashtable customParameter)
		{
			//Offline Mode
			if (SettingsBase.GetCurrentServerSettings().HostType == ServerSettings.MunHostingOption.OfflineMode)
			{
				SetConnected(true);
				return true;
			}

			// Leave offline mode and clear any offline room before a real connection is opened.
			SetConnected(false);

			SetOfflineMode(true);

			// Marks the connection as pending so that IsOnline reports false until the connect
			// result arrives.
			Peer.PendingConnectNotify = true;

			//else connect to the MunDefault Server or the Self server. 
			//Sucessful acceptance from the server "OnConnectedToServer() or OnConnectToServerFailed(int status)"
			switch (SettingsBase.GetCurrentServerSettings().HostType)
			{
				//Connect to MUN test server.
				case ServerSettings.MunHostingOption.MunTestServer:
					return ConnectToTestServer(nickname, customParameter);

				//Connect to self server
				case ServerSettings.MunHostingOption.SelfServer:
					return ConnectToSelfServer(nickname, customParameter);

				default:
					UnityEngine.Debug.LogError(PrivateClass.B());
					return false;
			}
		}


		/// <summary>
		/// Connect MunTest server
		/// </summary>
		/// <param name="nickName">ニックネーム</param>
		/// <param name="CustomParameters">接続リクエストカスタムパラメータ</param>
		/// <returns>Return false if already connected..</returns>
		static protected internal bool ConnectToTestServer(string nickName, Hashtable CustomParameters)
		{
			return ConnectToAddress(nickName, SettingsBase.DefaultServerAddress, SettingsBase.DefaultServerPort, string.Empty, ServerConnection.TestServer, CustomParameters);
		}

		/// <summary>
		/// Connect self server.
		/// </summary>
		/// <param name="userName">Nickname of user.</param>
		/// <param name="customParameters">CustomParameters of PlayerParameters.</param>
		/// <returns>Return false if already connected..</returns>
		static protected internal bool ConnectToSelfServer(string userName, Hashtable customParameters)
		{
			return ConnectToAddress(userName, NormerelNetworkSettings.NormerelServerSettings.SelfServerAddress, (ushort)NormerelNetworkSettings.NormerelServerSettings.SelfServerPort, string.Empty, ServerConnection.SelfServer, customParameters);
		}

		/// <summary>
		/// Connect procedure in MUN/SelfServer
		/// </summary>
		/// <param name="nickname">nickname</param>
		/// <param name="serverAddress">server address</param>
		/// <param name="serverPort">server port</param>
		/// <param name="applicationName">application name to be used connection</param>
		/// <param name="serverType">server type (SELF, MUNTEST)</param>
		/// <param name="customParameter">client parameter to send server</param>
		/// <returns>Return true if successfully connected.</returns>
		static protected internal bool ConnectToAddress(string nickname, string serverAddress, ushort serverPort, string applicationName, ServerConnection serverType, Hashtable customParameter)
		{
			// Only starts from a fully disconnected peer; any other state returns false without
			// side effects.
			if (((IServerClock)Peer).GetPeerStateValue() != PelnoTia.Definitions.PeerStateValue.Disconnected)
			{
				return false;
			}

			if (Offline == true)
			{
				SetConnected(false);
			}

			// Re-enables keep-alive if it had been turned off, so the connection is not left
			// sending only acks.
			if (!KeepAlive)
			{
				SetOfflineMode(true);
			}

			Peer.PendingConnectNotify = true;
			SetAuthIdAndNickname(nickname);

			return Peer.ConnectToServer(serverAddress, serverPort, serverType, customParameter);
		}


		/// <summary>
		/// Disconnect from the server and return the session mode.
		/// </summary>
		/// <returns>Session mode.</returns>
		static protected internal SessionMode GetSessionMode()
		{
			if (AlneTec.NormerelNetwork.offline)
			{
				return SessionMode.OfflineMode;
			}

			if (Peer == null)
			{
				return SessionMode.Unavailable;
			}

			((MultiplayerPeer)Peer).Disconnect();
			return SessionMode.Active;
		}

		/// <summary>
		/// Create room
		/// </summary>
		/// <param name="room_name">room name</param>
		/// <param name="options">room options</param>
		/// <returns>処理結果</returns>
		static protected internal bool CreateOrJoinRoom(string room_name, RoomSettings options, LobbyInfo lobby, bool forceReType)
		{
			// The forced path builds the room locally without a server request, and refuses if a
			// room already exists.
			if (forceReType)
			{
				if (CurrentRoom != null) 
				{ 
					UnityEngine.Debug.Log(string.Empty); 
					return false; 
				}
				else
				{
					return CreateRoomWithOptions(room_name, options, RoomOptions.Create | RoomOptions.Join); 
				}
			}

			ConnectRequest request = new ConnectRequest(room_name, options, lobby);
			return ((MultiplayerPeer)Peer).SendConnectRequest(request);
		}

		static protected internal bool CreateRoomWithOptions(string _name, RoomSettings _roomOption, RoomOptions _flag)
		{
			try
			{
				var tmpRoom = new Room(_name, _roomOption);
				// The local room always treats player 1 as host and makes the local player ID 1,
				// which makes IsHost true.
				tmpRoom.hostId = 1;
				CurrentRoom = tmpRoom;							// NormerelNetworkにCurrentRoomが必要
				Peer.SetLocalPlayerId(1);
				if ((_flag & RoomOptions.Create) == RoomOptions.Create)
					MultiplayerPeer.NotifyAllBehaviours(NormerelNetworkingMessage.OnCreatedRoom, new object[0]);

				if ((_flag & RoomOptions.Join) == RoomOptions.Join)
					MultiplayerPeer.NotifyAllBehaviours(NormerelNetworkingMessage.OnJoinedRoom, new object[0]);

			}
			catch (Exception _ex)
			{
				var buf = string.Format(PrivateClass.b(), _ex.Message);
				UnityEngine.Debug.Log(buf);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Enter room
		/// </summary>
		/// <param name="room_name">room name</param>
		/// <param name="options">room options</param>
		/// <returns></returns>
		static protected internal RoomJoinResult TryJoinRoom(string room_name, RoomSettings options)
		{
			// In offline mode, joining is refused while already in a room; otherwise a local room
			// is built under the given name and options.
			if (Offline == true)
			{
				if (CurrentRoom != null)
				{
					return RoomJoinResult.Failed;
				}

				var bSuccessed = CreateRoomWithOptions(room_name, options, RoomOptions.Create | RoomOptions.Join);
				return bSuccessed ? RoomJoinResult.Joined : RoomJoinResult.Failed;
			}
			else
			{
				// Joining requires being on the master or self server and connect-ready; Ready
				// means the caller may now send the join request.
				if (Peer.GetCurrentServer() != ServerConnection.MasterServer 
                    && Peer.GetCurrentServer() != ServerConnection.SelfServer
					|| AlneTec.NormerelNetwork.isConnectReady == false)
				{
					return RoomJoinResult.Failed;
				}

				//パラメータチェック
				if (room_name != null)
				{
					if (string.IsNullOrEmpty(room_name))
					{
						UnityEngine.Debug.LogError(PrivateClass.C());
						return RoomJoinResult.Failed;
					}
				}
			}

			return RoomJoinResult.Ready;
		}
		

		/// <summary>
		/// Instantiate.
		/// </summary>
		/// <param name="prefabName">Prefab path at Resource folder.</param>
		/// <param name="position">Position.</param>
		/// <param name="rotation">Rotation.</param>
		/// <param name="userData">User-data.</param>
		/// <param name="isAutoRestore">Is set auto removing by host.</param>
		/// <returns>Created instance.return null if already connecting.</returns>
		static protected internal GameObject InstantiateObject(string prefabName, Vector3 position, Quaternion rotation,
				int userData, object[] instantiationData, bool isAutoRestore)
		{
			// Readiness is checked first so that no prefab load or view ID allocation happens when
			// spawning is not allowed.
			if (!IsInstantiateReady(isAutoRestore))
			{
				return null;
			}

			var prefabGameObject = loadPrefabFromCache(prefabName, isAutoRestore);

			if (prefabGameObject == null)
			{
				return null;
			}

			if (Peer == null)
			{
				return null;
			}

			// View IDs are allocated here; if allocation fails, getViewIDs returns null and the
			// event is built with null IDs.
			var instantiationDataStore = Peer.BuildInstantiateEvent(prefabName, position, rotation, userData, getViewIDs(prefabGameObject, isAutoRestore), instantiationData, isAutoRestore);

			var instance = Peer.InstantiateFromEvent(instantiationDataStore, Peer.GetLocalPlayer(), prefabGameObject);

			if (null != instance)
			{
				// Scene objects (auto-restore) are registered with the host's scene list; others
				// record init data per instance.
				if (isAutoRestore)
				{
					Peer.AddSceneObject(instantiationDataStore, true);
				}
				else
				{
					Peer.AddObjectInitData(instance, instantiationDataStore);
				}
			}

			return instance;
		}



		static private bool IsInstantiateReady(bool forceSpawn)
		{
			if (IsOnline())
			{
				// Spawning requires a joined room unless JoinRequired is false. A scene object
				// (forceSpawn) additionally needs host rights or offline mode.
				if (JoinRequired == false || GetPeerState(CurrentRoom) == PeerState.Joined)
				{
					if (forceSpawn == false || Offline || Peer.GetHostId() == GetLocalPlayer().ID)
					{
						return forceSpawn || Peer != null;
					}
				}
			}

			return false;
		}

		static private GameObject loadPrefabFromCache(string prefabName, bool forceSpawn)
		{
			GameObject prefabGameObject = null;

			// With caching off, the dictionary is skipped entirely and the prefab is loaded every
			// time.
			Boolean aExist = CacheResources && ResourceCache.TryGetValue(prefabName, out prefabGameObject);

			if (!aExist)
			{
				prefabGameObject = (GameObject)Resources.Load(prefabName, typeof(GameObject));

				if (CacheResources)
				{
					// A failed load is cached too, as null, so later calls for the same path
					// return null without reloading.
					ResourceCache.Add(prefabName, prefabGameObject);
				}
			}

			if (prefabGameObject == null)
			{
				return null;
			}

			//if normerelview does not exist, there is no need to spawn
			if (forceSpawn == false)
			{
				// GetComponentsInChildren returns an array, not null, so the second test only
				// passes when the root lacks the view and the array is null.
				if (prefabGameObject.GetComponent<AlneTec.NormerelView>() == null && prefabGameObject.GetComponentsInChildren<AlneTec.NormerelView>(true) == null)
				{
					return null;
				}
			}

			return prefabGameObject;
		}

		/// <summary>
		/// IDs are prefix * PERSONAL_VIEW_ID_MAX + index. Prefix 0 is the scene range and any other
		/// prefix is a player's range. For example, with a max of 1000, player 3 gets 3001–3999.
		/// </summary>
		static protected internal int AllocateViewId(int prefix)
		{
			bool global = prefix == 0;

			int lastAllocatedId = global ? SceneIdCursor : PersonalIdCursor;

			int newId = -1;

			int prefixBase = prefix * AlneTec.NormerelNetwork.PERSONAL_VIEW_ID_MAX;

			// Scans at most max-1 slots starting after the last cursor, so IDs wrap around and
			// reuse freed slots; the result is -1 if every slot is taken.
			for (int k = 1; k < AlneTec.NormerelNetwork.PERSONAL_VIEW_ID_MAX; k++)
			{
				lastAllocatedId = (lastAllocatedId + 1) % AlneTec.NormerelNetwork.PERSONAL_VIEW_ID_MAX;

				//An index ID number whose view ID value becomes 0 is unused.
				if (lastAllocatedId == 0)
				{
					continue;
				}

				newId = lastAllocatedId + prefixBase;

				if (global)
				{
					if (Peer.GetViewRegistry().FindView(newId) == null)
					{
						SceneIdCursor = lastAllocatedId;
						return newId;
					}
				}
				else
				{
					// Personal IDs also skip IDs reserved through ReserveViewId that are not yet
					// registered as views.
					if (Peer.GetViewRegistry().FindView(newId) == null && !AllocatedViewIds.Contains(newId))
					{
						PersonalIdCursor = lastAllocatedId;
						return newId;
					}
				}
			}

			return -1;
		}
		
		/// <summary>
		/// Call AllocateViewID() and return viewID.
		/// </summary>
		/// <returns>ViewID. returns -1 if all allocated ids have been used.</returns>
		static protected internal int ReserveViewId()
		{
			var newID = AllocateViewId(GetLocalPlayer().ID);

			if (newID == -1)
			{
				return -1;
			}

			// The reservation is recorded so that later allocations skip this ID until a view
			// registers it.
			AllocatedViewIds.Add(newID);

			return newID;
		}

		/// <summary>
		/// These IDs are not added to AllocatedViewIds, so only the view registry prevents them
		/// from being reused.
		/// </summary>
		static private int[] AllocateViewIDRange(int numberOfAllocationViewIDs)
		{
			List<int> viewIDs = new List<int>();

			for (int i = 0; i < numberOfAllocationViewIDs; i++)
			{
				int newId = AllocateViewId(GetLocalPlayer().ID);

				// Any failure returns null and discards the IDs already gathered; cursor advances
				// are not rolled back.
				if (newId == -1)
				{
					return null;
				}

				viewIDs.Add(newId);
			}


			return viewIDs.ToArray();
		}

		static protected internal int[] AllocateSceneViewIds(int numberOfAllocationViewIDs)
		{
			int[] viewIDs = new int[numberOfAllocationViewIDs];
			for (int i = 0; i < numberOfAllocationViewIDs; i++)
			{
				int newId = AllocateViewId(0);

				if (newId == -1)
				{
					return null;
				}

				viewIDs[i] = newId;
			}


			return viewIDs;
		}

		static protected internal void LoadLevel(object levelSource)
		{
			if (levelSource is string)
			{
				Application.LoadLevel((string)levelSource);
			}
			else if (levelSource is int)
			{
				Application.LoadLevel((int)levelSource);
			}
			else
			{
				throw new Exception(PrivateClass.c());
			}
		}

		static private int[] getViewIDs(GameObject prefabGameObject, bool forceSpawn)
		{
			var views = prefabGameObject.GetComponentsInChildren<AlneTec.NormerelView>(true);
			if (views == null || views.Length == 0)
			{
				return null;
			}

			// Personal IDs are used for player objects and scene-range IDs for auto-restore
			// (scene) objects, one per view including inactive children.
			int[] viewIDs = (!forceSpawn) ?
				AllocateViewIDRange(views.Length)
				: AllocateSceneViewIds(views.Length);

			if (viewIDs == null)
			{
				return null;
			}

			return viewIDs;
		}

		internal static List<MethodInfo> GetMarkedMethods(Type systemType, Type attribute)
		{
			List<MethodInfo> ml = new List<MethodInfo>();
			if (systemType == null)
				return ml;

			// Without DeclaredOnly or Static, this includes inherited public and non-public
			// instance methods, but not static ones.
			var methods = systemType.GetMethods(
					BindingFlags.Public | BindingFlags.NonPublic
					| BindingFlags.Instance);
			foreach (MethodInfo targetMethod in methods)
			{
				// A null attribute means every method is returned.
				if (attribute == null || targetMethod.IsDefined(attribute, false))
				{
					ml.Add(targetMethod);
				}
			}

			return ml;
		}

		static internal bool SendEvent(byte eventCode, object eventData, bool relay, SendOptions options)
		{
			if (Peer == null)
			{
				return false;
			}

			return ((IOperationSender)Peer).OpRaiseEvent(eventCode, eventData, relay, options);
		}

		static internal int GetMessageLimit()
		{
			return ((IServerClock)Peer).GetMessageLimit();
		}

		static internal void SetMessageLimit(int value)
		{
			((IServerClock)Peer).SetMessageLimit(value);
		}

		//ローカルプレイヤーがホストならtrueを返します。
		static internal bool IsHost()
		{
			// In offline mode the local client is always host.
			return Offline ? true : Peer.GetHostId() == GetLocalPlayer().ID;
		}

		static internal Room GetCurrentRoom()
		{
			if (Offline)
			{
				return CurrentRoom;
			}

			return Peer.GetCurrentRoom();
		}

		static internal bool IsClientConnected()
		{
			return !IsHost() && GetCurrentRoom() != null;
		}

		static internal bool ConnectTestServer(string nickName, Hashtable customParameter = null)
		{
			return ConnectToTestServer(nickName, customParameter);
		}

		static internal bool ConnectSelfServer(string nickName, Hashtable customParameter = null)
		{
			return ConnectToSelfServer(nickName, customParameter);
		}

		static internal void RemoveCustomParameters(string[] keys)
		{
			// Null or empty keys clear all parameters instead of removing none.
			if (keys == null || keys.Length == 0 || GetLocalPlayer().customParameters == null)
			{
				GetLocalPlayer().customParameters = new Hashtable();
				return;
			}

			for (var i = 0; i < keys.Length; i++)
			{
				var k = keys[i];
				if (GetLocalPlayer().customParameters.ContainsKey(k))
				{
					GetLocalPlayer().customParameters.Remove(k);
				}
			}
		}

		[Obsolete("WebRPC method can't use in MUN.")]
		static internal bool WebRpc(string name, object parameters)
		{
			throw new Exception(PrivateClass.D());
		}

		/// <summary>
		/// Default callback target; it intentionally ignores all events.
		/// </summary>
		static private void dummyReadOnlyArray(byte eventCode, object eventData, int sendTo)
		{
		}

		protected internal enum SessionMode : int
		{
			Unavailable = 0,
			Active = 1,
			OfflineMode = 2,
		}

		protected internal enum RoomJoinResult : int
		{
			Failed = 0,
			Ready = 1,
			Joined = 2,
		}

		[Flags]
		protected internal enum RoomOptions : int
		{
			None = 0,
			Create = 1,
			Join = 2,
		}

		internal delegate void EventCallback(byte eventCode, object eventData, int senderId);
	}
}
