/*
 * Shared flow for clearing abnormal states. The command's Amount becomes the maximum number of
 * states, a subclass picks and marks them, and AbnormalControl.Remove runs afterwards.
 */
using UnityEngine;

public abstract class BattleHealCondition<T> : BattleCommand<T> where T : IBattleAvatarModel<T>
{
    protected BattleHealCondition()
    {
    }

    // -------------------------------------------
    protected override int CalculateAmount(BattleAttackerInfo info)
	{
		return	info.command_.Amount;
	}
    // -------------------------------------------
    protected abstract void ExecuteImpl(BattleAvatar<T> avatar, int maxCount);

    // -------------------------------------------
    protected override bool Excecute(BattleHitInfo<T> info)
	{
		BattleAvatar<T>	target = info.Reciever;
        if (target.IsDead)
        {
            return false;
        }
		
        this.ExecuteImpl(target, info.Amount);

        // This runs only after ExecuteImpl has marked states, and never for a dead receiver.
        target.Data.AbnormalControl.Remove();

		return true;
	}

}
