/*
 * Clears repairable abnormal states, highest Time first, up to maxCount. For example, matching
 * states with Time 5, 9 and 2 and a maxCount of 2 release the states at 9 and 5. A maxCount of 0
 * releases none.
 */
using UnityEngine;
using System.Linq;

// ---------------------------------------------
/// <summary>
/// Battle heal condition.
/// </summary>
// ---------------------------------------------
public class BattleRepairCondition<T> : BattleHealCondition<T> where T : IBattleAvatarModel<T>
{
    // -------------------------------------------
    protected override void ExecuteImpl(BattleAvatar<T> avatar, int maxCount)
	{
		var	states	= avatar.Data.AbnormalControl.States.Where(param => param.IsRepair == true);

		var	descendingQuery	= from param	in states orderby param.Time descending select param;

		int	index	= 0;
		foreach(var state in descendingQuery)
		{
			if (index >= maxCount)
			{
				break;
			}

			state.SetRelease();

			index	+= 1;
		}
	}
}
