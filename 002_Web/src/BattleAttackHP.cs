/*
 * Damage commands that lower the receiver's HP. The abstract base refuses dead receivers,
 * otherwise calls SubHp with the hit and then an overridable success hook. The basic variant
 * builds its hit info from BattleCalculator.CalculateHpDamage, which also yields the critical
 * flags and font scale. After a command hit it has the attacker's ability controller remove
 * abnormals from the receiver. The fixed and rate variants only override CalculateAmount with the
 * calculator's fixed or rate formula.
 */
using UnityEngine;

public abstract class BattleAttackHP<T> : BattleCommand<T> where T : IBattleAvatarModel<T>
{
    protected BattleAttackHP() { }

    protected override bool Excecute(BattleHitInfo<T> info)
    {
        BattleAvatar<T> avatar = info.Reciever;
        // A dead receiver takes no damage, and false reports that nothing happened;
        // OnExecuteSuccess is not called in that case.
        if (avatar.IsDead)
        {
            return false;
        }

        avatar.SubHp(info);
        OnExecuteSuccess(info);
        return true;
    }

    /// <summary>
    /// Runs only after SubHp has applied the hit; the base does nothing.
    /// </summary>
    protected virtual void OnExecuteSuccess(BattleHitInfo<T> info) { }
}

public class BattleAttackHPBasic<T> : BattleAttackHP<T> where T : IBattleAvatarModel<T>
{
    public BattleAttackHPBasic() { }

    protected override BattleHitInfo<T> CreateHitInfo(BattleAvatar<T> user, BattleAvatar<T> target, BattleCommandData command, Vector3 hitPoint, BattleCommandOption option)
    {
        bool avoidable, isCritical;
        float fontScaleCoef;

        int damage = BattleCalculator.CalculateHpDamage(
            user.N(u => u.Data), target.N(t => t.Data), command.Data,
            option, out avoidable, out isCritical, out fontScaleCoef);

        // The damage from the calculator becomes the hit amount, and either out flag marks the hit
        // as critical.
        return new BattleHitInfo<T>(user, target, command, hitPoint, damage)
        {
            IsCriticalHit = avoidable || isCritical,
            DamageFontScaleCoef = fontScaleCoef
        };
    }

    protected override void OnExecuteSuccess(BattleHitInfo<T> info)
    {
        // Nothing is removed unless the hit actually connected.
        if (info.IsCommandHit) info.Attacker.N(a => a.Data.AbilityController.RemoveAbnormal(info.Reciever));
    }
}

public class BattleAttackHPFixed<T> : BattleAttackHP<T> where T : IBattleAvatarModel<T>
{
    public BattleAttackHPFixed() { }

    protected override int CalculateAmount(BattleAttackerInfo info)
    {
        return BattleCalculator.CalculateFixedDamage(info.user_, info.target_, info.command_);
    }
}

public class BattleAttackHPRate<T> : BattleAttackHP<T> where T : IBattleAvatarModel<T>
{
    public BattleAttackHPRate() { }

    protected override int CalculateAmount(BattleAttackerInfo info)
    {
        return BattleCalculator.CalculateRateDamage(info.user_, info.target_, info.command_);
    }
}
