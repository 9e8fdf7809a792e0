/*
 * Base for standby-room lookups: it counts the players and records each player's last battle
 * state, reporting unfinished players as losers once anyone has won.
 */
using System.Collections.Generic;
using System.Linq;

//	待機部屋情報
public abstract class StandbyRoomRefer
{
	public abstract IEnumerable<int> GetPlayerIds();
	public abstract int MyPlayerId { get; }
	public abstract BattleMultiOperator BattleOperator { get; }

	public StandbyRoomRefer()
	{
		lastPlayerStates_ = new Dictionary<int, BattleInfo.GameState>();
	}

	public virtual int PlayerNum
	{
		// Runs GetPlayerIds again on each access, so the count reflects the current room.
		get { return this.GetPlayerIds().CountOrDefault(); }
	}

	public virtual void SolveBattleAp()
	{
	}

	Dictionary<int, BattleInfo.GameState> lastPlayerStates_ { get; set; }
	public Dictionary<int, BattleInfo.GameState> LastPlayerStates
	{
		get
		{
			// When anyone has won, a new dictionary maps every Progress entry to Lose; otherwise
			// the live dictionary is returned, so changes to it affect this object.
			bool anyWin = lastPlayerStates_.Any(x => x.Value == BattleInfo.GameState.Win);
			if (!anyWin)
			{
				return this.lastPlayerStates_;
			}
			return this.lastPlayerStates_.ToDictionary(
				x => x.Key,
				x => x.Value == BattleInfo.GameState.Progress ? BattleInfo.GameState.Lose : x.Value);
		}
	}

	public virtual int RoomId { get { return 0; } }

	public void ReplacePlayersStates(BattleSendTurnEndData[] others, BattleInfo.GameState myState)
	{
		this.lastPlayerStates_.Clear();
		// The local state is written first, so an entry in others with the same player id
		// overwrites it.
		this.lastPlayerStates_[this.MyPlayerId] = myState;
		foreach (var i in others.SelfOrEmpty())
		{
			this.lastPlayerStates_[i.playerId_] = i.state_;
		}
	}
}
