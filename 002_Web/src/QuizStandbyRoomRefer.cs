/*
 * Standby-room lookup for quizzes that scans every multiplayer player on each call, with no cached
 * id list, and yields those locked to this room's id.
 */
using System.Collections.Generic;

public class QuizStandbyRoomRefer : MapStandbyRoomRefer
{
	public QuizStandbyRoomRefer(int playerId, int apLocalVariableUniqId) : base(playerId, apLocalVariableUniqId)
	{
	}

	public override IEnumerable<int> GetPlayerIds()
	{
		var controller = MapBody.GetMultiController();
		if (controller)
		{
			foreach( var p in controller.Players.SelfOrEmpty() )
			{
				if (p.Value.LockApLocalVariableUniqId == this.RoomId)
				{
					yield return p.Key;
				}
			}
		}
	}
}
