/*
 * Ties the editor's start button to the network: the host sends PlayMap to each room player, and
 * each receiver stores the index it gets as PlayerID before calling Play.
 */
using PelnoTia;
using UnityEngine.Events;

public class MapTestLobbyObject : MonoBehaviour
{
	private void Start()
	{
		if (SingletonBehaviour<MapStartUpEditor>.IsValid)
		{
			SingletonBehaviour<MapStartUpEditor>.Instance.StartButton.onClick.AddListener(delegate
			{
				if (MonobitNetwork.isConnect && MonobitNetwork.inRoom && MonobitNetwork.isHost)
				{
					for (int i = 0; i < MonobitNetwork.room.playerCount; i++)
					{
						// A player's list index becomes their id.
						this.RPC("PlayMap", MonobitNetwork.playerList[i], i);
					}
				}
			});
		}
	}

	[MunRPC]
	private void PlayMap(int playerId)
	{
		if (SingletonBehaviour<MapStartUpEditor>.IsValid)
		{
			SingletonBehaviour<MapStartUpEditor>.Instance.PlayerID = playerId;
			SingletonBehaviour<MapStartUpEditor>.Instance.Play();
		}
	}
}
