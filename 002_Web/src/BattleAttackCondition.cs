/*
 * Applies an abnormal status to the hit's receiver by adding the hit's abnormal data and amount to
 * the receiver's abnormal control. A knock-out result is then handed to AbnormalStateExecutor. The
 * amount is the command's own Amount, not a damage formula.
 */
using UnityEngine;

public class BattleAttackCondition<T> : BattleCommand<T> where T : IBattleAvatarModel<T>
{
    public BattleAttackCondition() { }

    protected override bool Excecute(BattleHitInfo<T> hitInfo)
    {
        BattleAvatar<T> avatar = hitInfo.Reciever;
        var state = avatar.Data.AbnormalControl.Add(
            hitInfo.AbnormalData, hitInfo.Amount, avatar);
        DoAbnormalState(state, hitInfo);
        return true;
    }

    protected override int CalculateAmount(BattleAttackerInfo info)
    {
        return info.command_.Amount;
    }

    private void DoAbnormalState(AbnormalState state, BattleHitInfo<T> info)
    {
        // A null state from Add stops any further handling, yet Excecute still returns true.
        if (state == null) return;

        var type = state.Data.Type;
        // ヒットストップを行必要があるコマンドをここで調べている
        switch (type)
        {
        // Only KnockOut gets extra handling here; every other type ends after the Add call.
        case CommandProperty.AbnormalType.KnockOut:
            AbnormalStateExecutor.Execute(info, state as AbnormalKnockOut);
            break;
        default:
            break;
        }
    }
}
