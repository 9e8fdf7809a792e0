/*
 * Base counter condition owned by an aragami avatar. Hits are fed in through Register, IsExecute
 * decides whether the counter fires, GetTargetList names its targets, and Reset clears the
 * recorded hits. The base never fires and has no targets.
 */
using System.Collections.Generic;
using System.Linq;


public class CounterRequirement<T> where T : IBattleAvatarModel<T>
{
    public CounterRequirement(BattleAragamiAvatar<T> owner, CommandProperty.CounterCondition condition)
    {
        this.Owner = owner;
        this.Condition = condition;
        this.HitInfo = new List<BattleHitInfo<T>>();
    }

    public BattleAragamiAvatar<T> Owner { get; private set; }
    public CommandProperty.CounterCondition Condition { get; private set; }
    protected List<BattleHitInfo<T>> HitInfo { get; private set; }

    // -------------------------------------------
    public virtual void Reset()
    {
        // The shown overrides call base, so HitInfo is cleared along with their own targets.
        this.HitInfo.Clear();
    }

    // -------------------------------------------
    public void Register(BattleHitInfo<T> info)
    {
        // Only command hits with both an attacker and a receiver are kept; null and other hits are
        // ignored without calling OnRegister.
        if (info == null)
        {
            return;
        }

        if (!info.HasActors)
        {
            return;
        }

        if (!info.IsCommandHit)
        {
            return;
        }

        this.HitInfo.Add(info);

        // Subclasses see the hit after it is stored in HitInfo.
        this.OnRegister(info);
    }

    // -------------------------------------------
    protected virtual void OnRegister(BattleHitInfo<T> info)
    {
    }

    // -------------------------------------------
    public virtual bool IsExecute()
    {
        return false;
    }

    // -------------------------------------------
    public virtual IEnumerable<BattleAvatar<T>> GetTargetList()
    {
        return Enumerable.Empty<BattleAvatar<T>>();
    }
}
