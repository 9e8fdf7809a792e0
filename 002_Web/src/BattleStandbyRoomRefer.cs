/*
 * Extends the map standby-room lookup so that, after the base SolveBattleAp runs, an optional
 * callback passed at construction is invoked; a null callback is simply skipped.
 */
using System;

public class BattleStandbyRoomRefer : MapStandbyRoomRefer
{
	readonly Action solveCallback_;

	public BattleStandbyRoomRefer(int playerId, int apLocalVariableUniqId, Action solveCallback) : base(playerId, apLocalVariableUniqId)
	{
		this.solveCallback_ = solveCallback;
	}

	public override void SolveBattleAp()
	{
		base.SolveBattleAp();
		if (this.solveCallback_ != null)
		{
			this.solveCallback_();
		}
	}
}
