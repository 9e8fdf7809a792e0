/*
 * Implements IMunCallbacks with one empty virtual method per callback, so a subclass overrides
 * only the events it cares about and every other callback stays a no-op. Because it derives from
 * PelnoTia.MonoBehaviour rather than Unity's class directly, subclasses also get monobitView. An
 * override does not need to call the base method, since each base body is empty.
 */
using System.Collections;

namespace PelnoTia
{
	/// <summary>
	/// A PelnoTia.MonoBehaviour that receives the library's callbacks (IMunCallbacks); each does nothing until overridden.
	/// </summary>
	public class MunMonoBehaviour : MonoBehaviour, IMunCallbacks
	{
		public virtual void OnConnectedToNormerel()
		{
		}

		public virtual void OnLeftRoom()
		{
		}

		public virtual void OnHostChanged(NormerelPlayer newHost)
		{
		}

		/// <summary>
		/// The failure details come as an untyped object array, so an override must cast each
		/// element itself.
		/// </summary>
		public virtual void OnCreateRoomFailed(object[] codeAndMsg)
		{
		}

		public virtual void OnJoinRoomFailed(object[] codeAndMsg)
		{
		}

		public virtual void OnCreatedRoom()
		{
		}

		public virtual void OnJoinedLobby()
		{
		}

		public virtual void OnLeftLobby()
		{
		}

		public virtual void OnConnectToServerFailed(DisconnectCause cause)
		{
		}

		public virtual void OnDisconnectedFromServer()
		{
		}

		public virtual void OnConnectionFail(DisconnectCause cause)
		{
		}

		public virtual void OnCustomAuthenticationFailed(string rawData)
		{
		}

		/// <summary>
		/// The info gives the sender, the sender's ms timestamp and the view of the object.
		/// </summary>
		public virtual void OnNormerelInstantiate(NormerelMessageInfo info)
		{
		}

		public virtual void OnReceivedRoomListUpdate()
		{
		}

		public virtual void OnJoinedRoom()
		{
		}

		public virtual void OnOtherPlayerConnected(NormerelPlayer newPlayer)
		{
		}

		public virtual void OnOtherPlayerDisconnected(NormerelPlayer otherPlayer)
		{
		}

		public virtual void OnNormerelRandomJoinFailed(object[] codeAndMsg)
		{
		}

		public virtual void OnConnectedToServer()
		{
		}

		public virtual void OnNormerelMaxConnectionReached()
		{
		}

		public virtual void OnNormerelCustomRoomParametersChanged(Hashtable parametersChanged)
		{
		}

		public virtual void OnNormerelPlayerParametersChanged(object[] playerAndUpdatedParameters)
		{
		}

		public virtual void OnUpdatedSearchPlayers()
		{
		}

		public virtual void OnOwnershipRequest(object[] viewAndPlayer)
		{
		}

		public virtual void OnLobbyDataUpdate()
		{
		}
	}
}
