/*
 * A hit record for applying an abnormal state. It is typed as AttackCondition and carries no
 * command. It reports the abnormal data it was given rather than one taken from a command, and
 * falls back to the base lookup when that data is null.
 */
using UnityEngine;

public class BattleAbnormalHitInfo<T> : BattleHitInfo<T> where T : IBattleAvatarModel<T>
{
    private AbnormalStateData abnormal_;

    // -------------------------------------------
    public BattleAbnormalHitInfo(BattleAvatar<T> attacker, BattleAvatar<T> reciever, AbnormalStateData abnormal, Vector3 hitpoint, int amount) :
        base(attacker, reciever, CommandProperty.EffectType.AttackCondition, hitpoint, amount)
    {
        this.abnormal_ = abnormal;
    }

    // -------------------------------------------
    public BattleAbnormalHitInfo(BattleAvatar<T> attacker, BattleAvatar<T> reciever, string abnormalId, int amount) :
        this(attacker, reciever, AbnormalStateData.Load(abnormalId), reciever.Model.BasePosition, amount)
    {
    }

    public override AbnormalStateData AbnormalData
    {
        get
        {
            return abnormal_ ?? base.AbnormalData;
        }
    }
}
