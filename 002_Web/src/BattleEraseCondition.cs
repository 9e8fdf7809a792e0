/*
 * Clears removable abnormal states. Among the states with IsRemove set, those with the highest
 * Time are marked for release first, up to the count the command allows.
 */
using UnityEngine;
using System.Linq;

public class BattleEraseCondition<T> : BattleHealCondition<T> where T : IBattleAvatarModel<T>
{
    // -------------------------------------------
    protected override void ExecuteImpl(BattleAvatar<T> avatar, int maxCount)
	{
        var states = avatar.Data.AbnormalControl.States.Where(param => param.IsRemove == true);

        var descendingQuery = from param in states orderby param.Time descending select param;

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
