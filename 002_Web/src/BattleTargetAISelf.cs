/*
 * Targets the user alone: it yields the user if the executer finds the user targetable and yields
 * nothing otherwise. All other arguments are ignored, and as an iterator the check runs only when
 * the result is enumerated.
 */
using System.Collections.Generic;

public class BattleTargetAISelf<T> : BattleTargetAI<T> where T : IBattleAvatarModel<T>
{
    public BattleTargetAISelf()
    { }

    public override IEnumerable<BattleAvatar<T>> GetTarget(BattleAvatar<T> user, CommandData command, BattleCommandTargetAI<T> executer,
                                                           IEnumerable<BattleAvatar<T>> allies, BattleAvatar<T> allyTarget,
                                                           IEnumerable<BattleAvatar<T>> enemies, BattleAvatar<T> enemyTarget,
                                                           IEnumerable<BattleAvatar<T>> historyTargetList)
    {
        if (executer.IsTargetable(user))
        {
            yield return user;
        }
    }
}
