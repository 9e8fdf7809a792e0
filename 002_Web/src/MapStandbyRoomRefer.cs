/*
 * Answers standby-room questions for a map action point: the players locked to it, the local
 * player, and the battle operator. The room id is the action point's local variable id.
 */
using System.Collections.Generic;
using System.Linq;

public class MapStandbyRoomRefer : StandbyRoomRefer
{
	readonly int apLocalVariableUniqId_;
	List<int> lastPlayerIds_ = new List<int>();
	int myPlayerId_;

	public MapStandbyRoomRefer(int playerId, int apLocalVariableUniqId)
	{
		myPlayerId_ = playerId;
		apLocalVariableUniqId_ = apLocalVariableUniqId;
		// Seeds the cached id list at construction. Field initializers have already run, so the
		// list is not null while the virtual call enumerates.
		this.lastPlayerIds_ = this.GetPlayerIds().ToList();
	}

	public override int MyPlayerId
	{
		get { return myPlayerId_; }
	}

	public override int RoomId
	{
		get { return this.apLocalVariableUniqId_; }
	}

	public override IEnumerable<int> GetPlayerIds()
	{
		var controller = MapBody.GetMultiController();
		// With no multiplayer controller, the sequence is empty.
		if (controller)
		{
			var roomPlayers = controller.GetPlayersInStandbyRoom(this.apLocalVariableUniqId_);
			var players = controller.Players;
			// The cached id list is refreshed only when the room is non-empty and its members
			// changed; an empty result keeps the previous ids.
			if (roomPlayers.HasAny() && !roomPlayers.Select(i => i.playerId_).OrderBy(i => i)
				.SequenceEqual(this.lastPlayerIds_.OrderBy(i => i)))
			{
				var ids = roomPlayers
					.Select(i => i.playerId_)
					.ToList();
				this.lastPlayerIds_ = ids;
			}
			
			// Yields only cached ids whose player is still locked to this action point, so a
			// player who left but is still cached is filtered out here.
			foreach( var id in this.lastPlayerIds_ )
			{
				var cur = players[id];
				if (cur.LockApLocalVariableUniqId == this.apLocalVariableUniqId_)
				{
					yield return id;
				}
			}
		}
	}

	public override BattleMultiOperator BattleOperator
	{
		get { return MapBody.GetMultiController()
				.N(c => c.BattleOperator); }
	}
}
