/*
 * Calls Reborn on a dead receiver with a percentage of the target's character Hp. For example, Hp
 * 999 and Amount 30 give 999*30/100, which truncates to 299. Living receivers are skipped.
 */
using UnityEngine;

public class BattleRevive<T> : BattleCommand<T> where T : IBattleAvatarModel<T>
{
	protected override	int	CalculateAmount(BattleAttackerInfo info)
	{
        return info.target_.CharaData.Hp	* info.command_.Amount / 100;
	}

	protected override	bool	Excecute(BattleHitInfo<T> info)
	{
		BattleAvatar<T>	target = info.Reciever;
        if (!target.IsDead)
        {
            return false;
        }

        target.Reborn(info);
        
        return true;	
    }
}
