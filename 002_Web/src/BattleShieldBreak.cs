/*
 * Passes the command's Amount to AbnormalControl.ShieldBreak on a living receiver. When that call
 * reports false, the receiver's model plays its hit reaction and no callbacks are sent.
 */
using UnityEngine;

public class BattleShieldBreak<T> : BattleCommand<T> where T : IBattleAvatarModel<T>
{
	protected override	int	CalculateAmount(BattleAttackerInfo info)
	{
        return info.command_.Amount;
	}

    // -------------------------------------
	protected override	bool	Excecute(BattleHitInfo<T> info)
	{
        if (info.Reciever.IsDead)
        {
            return false;
        }

        bool val = info.Reciever.Data.AbnormalControl.ShieldBreak(info.Amount);
        if (!val)
        {
            info.Reciever.Model.HitAction(info);
        }

        return val;
	}

    protected override void ActionImpl(BattleHitInfo<T> hitInfo)
    {
        if (Excecute(hitInfo))
        {
            SendCallback(hitInfo);
        }
    }
}
