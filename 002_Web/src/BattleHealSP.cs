/*
 * Adds SP to a living receiver by an amount that depends only on the command data, not on either
 * avatar. A dead receiver is left unchanged.
 */
using UnityEngine;

public class BattleHealSP<T> : BattleCommand<T> where T : IBattleAvatarModel<T>
{
	protected override	int	CalculateAmount(BattleAttackerInfo info)
	{
        return BattleCalculator.CalculateHealSp(info.command_);
	}

	protected override	bool	Excecute(BattleHitInfo<T> info)
	{
		BattleAvatar<T>	target = info.Reciever;
        if (target.IsDead)
        {
            return false;
        }

        target.AddSp(info);

        return true;
	}
}
