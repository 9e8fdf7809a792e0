/*
 * Drains SP from a living receiver by an amount the calculator derives from the user's data, the
 * target's data and the command data.
 */
using UnityEngine;

public class BattleAttackSP<T> : BattleCommand<T> where T : IBattleAvatarModel<T>
{
	protected override	int	CalculateAmount(BattleAttackerInfo info)
	{
        return BattleCalculator.CalculateDamageSp(info.user_, info.target_, info.command_);
	}

	protected override	bool	Excecute(BattleHitInfo<T> info)
	{
        BattleAvatar<T> target = info.Reciever;
        // A dead receiver is left untouched and the call reports failure.
        if (target.IsDead)
        {
            return false;
        }

        target.SubSp(info);

        return true;    
	}
}
