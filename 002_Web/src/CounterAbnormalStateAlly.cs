/*
 * Fires when any other living ally on the owner's team carries at least one state of the
 * configured type, and returns those allies as targets.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class CounterAbnormalStateAlly<T> : CounterAbnormalState<T> where T : IBattleAvatarModel<T>
{
    public CounterAbnormalStateAlly(BattleAragamiAvatar<T> owner, CommandProperty.CounterCondition condition, int option)
        : base(owner, condition, option)
    {
    }

    public override bool IsExecute()
    {
        // An undefined option disables the counter.
        if (!this.IsValid)
        {
            return false;
        }

        // GetTargetList is lazy, so Any stops at the first matching ally.
        return this.GetTargetList().Any();
    }

    public override IEnumerable<BattleAvatar<T>> GetTargetList()
    {
        foreach (var ally in this.Owner.ruler_.Members.GetIAliveAllies(this.Owner.Team))
        {
            if (ally == this.Owner)
            {
                continue;
            }

            if (ally.Data.AbnormalControl.GetAllStatesOf(this.Type).Any())
            {
                yield return ally;
            }
        }
    }
}
