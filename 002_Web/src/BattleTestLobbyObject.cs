/// <summary>
/// Networked lobby object. When the editor exists, it hooks the start button so that the host sends
/// a PlayBattle RPC to each player in the room, passing that player's index. Each receiver stores
/// the index as its player id and starts the battle.
/// </summary>
public class BattleTestLobbyObject : PelnoTia.MonoBehaviour
{
	void Start()
	{
		if (SingletonBehaviour<BattleStartUpEditor>.IsValid)
		{
            SingletonBehaviour<BattleStartUpEditor>.Instance.StartButton.onClick.AddListener(() =>
            {
				if (AlneTec.NormerelNetwork.isConnect && AlneTec.NormerelNetwork.inRoom && AlneTec.NormerelNetwork.isHost)
                {
                    for(int i = 0;i < AlneTec.NormerelNetwork.room.playerCount; i++)
                    {
                        this.RPC("PlayBattle", AlneTec.NormerelNetwork.playerList[i], i);
                    }
				}
            });
		}
	}

    [MunRPC]
	void PlayBattle(int playerId)
    {
        if (SingletonBehaviour<BattleStartUpEditor>.IsValid)
        {
            SingletonBehaviour<BattleStartUpEditor>.Instance.PlayerID = playerId;
			SingletonBehaviour<BattleStartUpEditor>.Instance.OnBattleStart();
        }
    }
}
