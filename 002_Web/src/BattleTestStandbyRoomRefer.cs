/*
 * Supplies test battles with player ids and a multiplayer operator. While the player is in a room,
 * the ids run from 0 to the room's player count minus one, and offline there is only id 0. The
 * operator comes from a networked object that is instantiated on first use.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;
using PelnoTia;

public class BattleTestStandbyRoomRefer : StandbyRoomRefer
{
    int myPlayerId_;
    BattleMultiOperator battleMultiController_;

    public BattleTestStandbyRoomRefer(int playerId)
    {
        myPlayerId_ = playerId;
    }

    public override IEnumerable<int> GetPlayerIds()
	{
        if (AlneTec.NormerelNetwork.isConnect && AlneTec.NormerelNetwork.inRoom)
        {
			// The ids are positions, matching the indices the host sends with PlayBattle; three
			// players give 0, 1 and 2.
			foreach (var ii in Enumerable.Range(0, AlneTec.NormerelNetwork.room.playerCount))
			{
                yield return ii;
			}
        }
        else
        {
            yield return 0;
		}
	}

	public override int MyPlayerId
	{
		get
		{
			return myPlayerId_;
		}
	}

    public override BattleMultiOperator BattleOperator
    {
        get
        {
			// The operator object is spawned on the first read and the cached component is reused
			// after that.
			return battleMultiController_ ?? (battleMultiController_ = AlneTec.NormerelNetwork.Instantiate(
				"BattleMonobitNetwork", 
				UnityEngine.Vector3.zero, 
				UnityEngine.Quaternion.identity, 
				0
			).GetComponent<BattleMultiOperator>());
		}
    }
}
