/*
 * Fires when the owner itself carries any state of the configured type, and never fires for an
 * undefined option. It reports no targets, since the condition concerns only the owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class CounterAbnormalStateSelf<T> : CounterAbnormalState<T> where T : IBattleAvatarModel<T>
{
    public CounterAbnormalStateSelf(BattleAragamiAvatar<T> owner, CommandProperty.CounterCondition condition, int option) : 
        base(owner, condition, option)
    {
    }

    public override bool IsExecute()
    {
        if(!this.IsValid)
        {
            return false;
        }

        return this.Owner.Data.AbnormalControl.GetAllStatesOf(this.Type).Any();
    }

    public override IEnumerable<BattleAvatar<T>> GetTargetList()
    {
        return Enumerable.Empty<BattleAvatar<T>>();
    }
}
