/*
 * Collects the attackers whose command hits reach the owner, and fires once at least one is
 * collected. They are returned as targets until Reset clears them. A hash set keeps each attacker
 * once, however often it hits.
 */
using System.Collections.Generic;


public class CounterDamaged<T> : CounterRequirement<T> where T : IBattleAvatarModel<T>
{
    private HashSet<BattleAvatar<T>> targetList_ = new HashSet<BattleAvatar<T>>();

    public CounterDamaged(BattleAragamiAvatar<T> owner, CommandProperty.CounterCondition condition, int option) : base(owner, condition)
    {
        Option = option;
    }

    private int Option { get; set; }

    // -------------------------------------------
    protected override void OnRegister(BattleHitInfo<T> info)
    {
        base.OnRegister(info);

        if (!info.IsCommandHit)
        {
            return;
        }

        if (info.Attacker == null)
        {
            return;
        }

        // A negative Option accepts any command type. Otherwise the command's type value must
        // equal Option; for example, Option 2 accepts only commands whose CommandType is 2.
        bool sameType = this.Option < 0 || this.Option == (int)info.CommandData.CommandType;
        if(sameType)
        {
            targetList_.Add(info.Attacker);
        }
    }

    // -------------------------------------------
    public override void Reset()
    {
        base.Reset();
        targetList_.Clear();
    }

    // -------------------------------------------
    public override bool IsExecute()
    {
        return targetList_.HasAny();
    }

    // -------------------------------------------
    public override IEnumerable<BattleAvatar<T>> GetTargetList()
    {
        return targetList_;
    }
}
