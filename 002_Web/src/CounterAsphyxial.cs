/*
 * Fires after the owner is hit while in the Asphyxial condition. The first attacker registered in
 * that state is kept as the single target until Reset clears it.
 */
using System.Collections.Generic;

public class CounterAsphyxial<T> : CounterRequirement<T> where T : IBattleAvatarModel<T>
{
    private BattleAvatar<T> target_;

    // -------------------------------------------
    public CounterAsphyxial(BattleAragamiAvatar<T> owner, CommandProperty.CounterCondition condition) : base(owner, condition)
    {
    }

    // -------------------------------------------
    public override void Reset()
    {
        base.Reset();

        target_ = null;
    }
    // -------------------------------------------
    protected override void OnRegister(BattleHitInfo<T> info)
    {
        base.OnRegister(info);

        if (this.Owner.Condition != BattleCharacterProperty.Condition.Asphyxial)
        {
            return;
        }

        // Later attackers do not replace the first one.
        if(this.target_ != null)
        {
            return;
        }

        this.target_ = info.Attacker;
    }

    // -------------------------------------------
    public override bool IsExecute()
    {
        return this.target_ != null;
    }

    // -------------------------------------------
    public override IEnumerable<BattleAvatar<T>> GetTargetList()
    {
        // Yields only the stored attacker; before any attacker is stored, it yields null.
        yield return this.target_;
    }
}
