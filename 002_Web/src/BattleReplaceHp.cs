/*
 * Sets the receiver's HP to the command's Amount when that lowers it, and sends callbacks only
 * when it succeeds.
 */
using UnityEngine;

public class BattleReplaceHp<T> : BattleCommand<T> where T : IBattleAvatarModel<T>
{
	protected override	int	    CalculateAmount(BattleAttackerInfo info)
    {
        return info.command_.Amount;
    }

    // -------------------------------------
	protected override	bool	Excecute(BattleHitInfo<T> info)
	{
        if (!info.Reciever.HasHp)
        {
            return false;
        }

        // When HP is already below the target value, only the hit reaction plays.
        if (info.Reciever.Hp < info.Amount)
        {
            info.Reciever.Model.HitAction(info);
            return false;
        }

        int oldHp = info.Reciever.Hp;
        info.Reciever.Hp = info.Amount;
        // Amount is rewritten to the HP removed: Hp 500 and Amount 200 leave Hp at 200 and Amount
        // at 300.
        info.Amount = oldHp - info.Amount;

        return true;
	}

    protected override void ActionImpl(BattleHitInfo<T> hitInfo)
    {
        if (Excecute(hitInfo))
        {
            SendCallback(hitInfo);
        }
    }
}
