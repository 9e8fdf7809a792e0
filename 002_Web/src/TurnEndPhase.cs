
/*
 * Ends a turn by calling AbnormalControl.TurnEnd on the members of both teams, allies first, and
 * then waits one frame.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class TurnEndPhase<T> : IBattlePhase<T> where T : IBattleAvatarModel<T>
{
	public TurnEndPhase() : base()
	{
	}

	public override IEnumerator Execute(TurnInfo<T> turnInfo)
	{
		var ruler = turnInfo.Ruler;
		var allies = ruler.GetAllies(BattleInfo.Team.Ally);

		foreach (var ally in allies)
		{
			UpdateAbnormalState(ally);
		}

		var enemies = ruler.GetAllies(BattleInfo.Team.Enemy);
		foreach (var enemy in enemies)
		{
			UpdateAbnormalState(enemy);
		}

		// Yields once, so the phase always takes at least one frame.
		yield return null;
	}

	void UpdateAbnormalState(BattleAvatar<T> avatar)
	{
		avatar.Data.AbnormalControl.TurnEnd();
	}
}
