/*
 * Registers a networked object with the peer's view registry under its view id and takes its owner
 * from that id. It runs incoming RPCs on its behaviours by reflection and writes and reads its
 * stream. Awake loads instantiation data and registers the view, setting viewID moves the
 * registration, and OnDestroy removes it. SerializeView and DeserializeView must see the same
 * synchronization and transform option on both ends, because values are dequeued in the order they
 * were enqueued.
 */
using System.Collections.Generic;
using System.Reflection;
using App.Serialization;
using PelnoTia;
using UnityEngine;

namespace AlneTec
{
	/// <summary>
	/// Identifies a networked object by its view id (owner id * PERSONAL_VIEW_ID_MAX + n; owner 0
	/// for scene objects) and carries its RPCs and its serialized stream. The stream holds the
	/// transform, as onSerializeTransformOption says, when synchronization is on, then whatever
	/// the object's behaviours write in OnNormerelSerializeView.
	/// </summary>
	public class NormerelView : PelnoTia.MonoBehaviour
	{
		[SerializeField]
		private int m_viewIdField;

		private int m_ownerIdField;

		/// <summary>
		/// True only once Register reached the registry, so Unregister skips a view that never
		/// registered.
		/// </summary>
		private bool registered;

		public int group;

		public short prefix = -1;

		public short prefixBackup = -1;

		public int instantiationId = -1;

		public bool isRuntimeInstantiated;

		public bool didAwaked;

		public bool removedFromLocalViewList;

		public OwnershipOption ownershipTransfer = OwnershipOption.Fixed;

		public ViewSynchronization synchronization = ViewSynchronization.Off;

		public OnSerializeTransform onSerializeTransformOption = OnSerializeTransform.PositionAndRotation;

		public CompressedStream compressedStream = CompressedStream.Off;

		public bool Reliable;

		public bool Encrypt;

		public object[] m_instantiationDataField;

		public object[] lastOnSerializeDataSent;

		public object[] lastOnSerializeDataReceived;

		public int m_ObjectStreamSendTime;

		public object[] m_ObjectStreamSendObjects = new object[0];

		public UnityEngine.MonoBehaviour[] RpcMonoBehaviours;

		public static NormerelView Find(int viewID)
		{
			// Null when there is no peer.
			return NetworkCore.Peer == null ? null : NetworkCore.Peer.GetViewRegistry().FindView(viewID);
		}

		/// <summary>
		/// Setting an id moves the view's registration to it; the owner becomes the id's owner.
		/// </summary>
		public int viewID
		{
			get { return m_viewIdField; }
			set
			{
				// The entry under the old id is removed before the id changes, because Unregister
				// looks the view up by the current id.
				Unregister();
				m_viewIdField = value;
				// Integer division: if the limit were 1000, id 2005 would give owner 2, and any id
				// below the limit would give owner 0, a scene object.
				m_ownerIdField = value / NormerelNetwork.PERSONAL_VIEW_ID_MAX;
				// Before Awake nothing registers here; Awake later registers with whatever id is
				// set by then.
				if (didAwaked)
				{
					Register();
				}
			}
		}

		public int ownerId
		{
			get { return m_ownerIdField; }
			set { m_ownerIdField = value; }
		}

		public int CreatorActorNr
		{
			// Always taken from the id, unlike ownerId, whose setter changes only the owner, so
			// the two can differ.
			get { return m_viewIdField / NormerelNetwork.PERSONAL_VIEW_ID_MAX; }
		}

		public NormerelPlayer owner
		{
			get { return NormerelPlayer.Find(ownerId); }
		}

		public bool isOwnerActive
		{
			// Scene objects (owner 0) never count as having an active owner.
			get { return ownerId != 0 && owner != null; }
		}

		/// <summary>
		/// The local player owns the view; scene objects (owner 0) belong to the host.
		/// </summary>
		public bool isMine
		{
			get
			{
				NormerelPlayer local = NormerelNetwork.player;
				return (local != null && ownerId == local.ID) || (ownerId == 0 && NormerelNetwork.isHost);
			}
		}

		public object[] instantiationData
		{
			get { return m_instantiationDataField; }
			set { m_instantiationDataField = value; }
		}

		private void Awake()
		{
			if (NetworkCore.Peer != null)
			{
				// Looked up by instantiationId; without a peer, any value already set stays.
				m_instantiationDataField = NetworkCore.Peer.GetInitData().Load(instantiationId);
			}
			// Replaces any ownerId set before Awake with the id's owner.
			m_ownerIdField = m_viewIdField / NormerelNetwork.PERSONAL_VIEW_ID_MAX;
			didAwaked = true;
			Register();
		}

		private void OnDestroy()
		{
			Unregister();
		}

		private void Register()
		{
			// Id 0 means no id yet, so such a view stays out of the registry.
			if (m_viewIdField != 0 && NetworkCore.Peer != null)
			{
				removedFromLocalViewList = false;
				NetworkCore.Peer.GetViewRegistry().RegisterView(this);
				registered = true;
			}
		}

		private void Unregister()
		{
			// Removes the entry only while it still points at this view, so another view now
			// registered under the same id is left in place.
			if (registered && NetworkCore.Peer != null && NetworkCore.Peer.GetViewRegistry().FindView(m_viewIdField) == this)
			{
				NetworkCore.Peer.GetViewRegistry().UnregisterView(this);
			}
			registered = false;
		}

		public void RefreshRpcMonoBehaviourCache()
		{
			RpcMonoBehaviours = GetComponents<UnityEngine.MonoBehaviour>();
		}

		public void RpcSecure(string methodName, NormerelTargets target, bool reliable, bool encrypt, params object[] parameters)
		{
			NormerelNetwork.RPC(this, methodName, target, null, reliable, encrypt, parameters);
		}

		public void RpcSecure(string methodName, NormerelPlayer targetPlayer, bool reliable, bool encrypt, params object[] parameters)
		{
			NormerelNetwork.RPC(this, methodName, targetPlayer, reliable, encrypt, parameters);
		}

		/// <summary>
		/// Runs an RPC that arrived for this view (or was sent to All from here).
		/// </summary>
		public void OnRPC(string methodName, NormerelTargets target, object[] parameters)
		{
			// The target is not used here.
			OnRPC(methodName, parameters);
		}

		public void OnRPC(string methodName, object[] parameters)
		{
			// With the cache on, behaviours added after the first fill stay unseen until
			// RefreshRpcMonoBehaviourCache runs.
			if (!NormerelNetwork.UseRpcCache || RpcMonoBehaviours == null || RpcMonoBehaviours.Length == 0)
			{
				RefreshRpcMonoBehaviourCache();
			}
			// MethodsCache is left null here, so the marked methods are looked up again on each
			// call.
			using (RPC rpc = new RPC())
			{
				rpc.Source = RpcMonoBehaviours;
				rpc.MethodParams = parameters;
				rpc.MethodName = methodName;
				// Execute returns how many behaviours ran a method, so zero means no name and
				// argument match on any of them.
				if (rpc.Execute() == 0)
				{
					Debug.LogError("No [MunRPC] method " + methodName + " takes these arguments on " + name);
				}
			}
		}

		/// <summary>
		/// Voice data: the object's behaviours get OnReceivedVoice with {parameters, payload}.
		/// </summary>
		public void OnReceivedVoice(object[] parameters, byte[] payload)
		{
			// Both go in one array, so a receiver takes a single object[] argument; a missing
			// receiver is not an error.
			SendMessage("OnReceivedVoice", new object[] { parameters, payload }, SendMessageOptions.DontRequireReceiver);
		}

		public void SerializeView(NormerelStream stream, NormerelMessageInfo info)
		{
			if (synchronization != ViewSynchronization.Off)
			{
				// The transform comes before behaviour data, and DeserializeView reads in the same
				// order.
				SerializeTransform(stream);
			}
			CallSerializeView(stream, info);
		}

		public void DeserializeView(NormerelStream stream, NormerelMessageInfo info)
		{
			if (synchronization != ViewSynchronization.Off)
			{
				DeserializeTransform(stream);
			}
			CallSerializeView(stream, info);
		}

		private void CallSerializeView(NormerelStream stream, NormerelMessageInfo info)
		{
			// Every other behaviour with OnNormerelSerializeView gets the same stream in component
			// order, so their reads must mirror their writes.
			foreach (UnityEngine.MonoBehaviour behaviour in GetComponents<UnityEngine.MonoBehaviour>())
			{
				MethodInfo method;
				if (behaviour != this && NormerelNetworkSub.GetMethod<UnityEngine.MonoBehaviour>(behaviour, NormerelNetworkingMessage.OnNormerelSerializeView.ToString(), out method))
				{
					method.Invoke(behaviour, new object[] { stream, info });
				}
			}
		}

		private bool HasPosition
		{
			get { return onSerializeTransformOption == OnSerializeTransform.OnlyPosition || onSerializeTransformOption == OnSerializeTransform.PositionAndRotation || onSerializeTransformOption == OnSerializeTransform.All; }
		}

		private bool HasRotation
		{
			get { return onSerializeTransformOption == OnSerializeTransform.OnlyRotation || onSerializeTransformOption == OnSerializeTransform.PositionAndRotation || onSerializeTransformOption == OnSerializeTransform.All; }
		}

		private bool HasScale
		{
			get { return onSerializeTransformOption == OnSerializeTransform.OnlyScale || onSerializeTransformOption == OnSerializeTransform.All; }
		}

		/// <summary>
		/// Writes local values in the order position, rotation, scale.
		/// </summary>
		private void SerializeTransform(NormerelStream stream)
		{
			if (HasPosition)
			{
				stream.Enqueue(transform.localPosition);
			}
			if (HasRotation)
			{
				stream.Enqueue(transform.localRotation);
			}
			if (HasScale)
			{
				stream.Enqueue(transform.localScale);
			}
		}

		private void DeserializeTransform(NormerelStream stream)
		{
			if (HasPosition)
			{
				// Each cast assumes the sender used the same option; otherwise Dequeue returns
				// another type and the cast throws.
				transform.localPosition = (Vector3)stream.Dequeue();
			}
			if (HasRotation)
			{
				transform.localRotation = (Quaternion)stream.Dequeue();
			}
			if (HasScale)
			{
				transform.localScale = (Vector3)stream.Dequeue();
			}
		}
	}
}
