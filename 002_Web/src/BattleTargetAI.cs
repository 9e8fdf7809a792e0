/*
 * Base for target selectors, where each subclass's GetTarget picks avatars for a command and the
 * shared helpers apply the executer's IsTargetable filter. Random picks one targetable avatar,
 * using the battle's random source when a battle is valid; Single keeps a given target if it is
 * targetable and otherwise takes the first of the executer's best; Entire returns all targetable
 * avatars. Random and Single are iterators, so their work runs only when the result is enumerated.
 */
using System.Collections.Generic;
using System.Linq;

public abstract class BattleTargetAI<T> where T : IBattleAvatarModel<T>
{
    public abstract IEnumerable<BattleAvatar<T>> GetTarget(BattleAvatar<T> user, CommandData command, BattleCommandTargetAI<T> executer, 
                                                           IEnumerable<BattleAvatar<T>> allies, BattleAvatar<T> allyTarget,
                                                           IEnumerable<BattleAvatar<T>> enemies, BattleAvatar<T> enemyTarget,
                                                           IEnumerable<BattleAvatar<T>> historyTargetList);

    protected BattleTargetAI()
    { /* 特別な処理はありません */ }

    protected static IEnumerable<BattleAvatar<T>> Random(IEnumerable<BattleAvatar<T>> entire, BattleCommandTargetAI<T> executer)
    {
        var ret = IEnumerableEx.WhereOrEmpty(entire, e => executer.IsTargetable(e)); 

        if (ret.IsNullOrEmpty())
        {
            yield break;
        }

        if (Battle.IsValid)
        {
            // The filtered sequence is enumerated again by Count and ElementAt.
            yield return ret.ElementAt(Battle.Instance.Random.Range(0, ret.Count()));
        }
        else
        {
            yield return ret.Random();
        }
    }

    protected static IEnumerable<BattleAvatar<T>> Single(IEnumerable<BattleAvatar<T>> entire, BattleAvatar<T> target, 
                                                         BattleCommandTargetAI<T> executer, CommandData command)
    {
        // 指定ターゲットが有効ならそのターゲットのみ
        if ((target != null) && executer.IsTargetable(target))
        {
            yield return target;
        }
        // 指定ターゲットが無効なら取得可能ターゲットの最大値を返す
        else
        {
            // With no usable target, the executer's filtered best candidates are used, and only
            // the first of them is returned.
            var ret = executer.FilterAndFindMaxTarget(entire, command);
            if (ret.IsNullOrEmpty())
            {
                yield break;
            }

            yield return ret.First();
        }
    }

    protected static IEnumerable<BattleAvatar<T>> Entire(IEnumerable<BattleAvatar<T>> entire, BattleCommandTargetAI<T> executer)
    {
        return IEnumerableEx.WhereOrEmpty(entire, e => executer.IsTargetable(e));
    }

    protected static AragamiCommandData ToAragamiCommand(CommandData command)
    {
        // Null when the command is not an AragamiCommandData.
        return command as AragamiCommandData;
    }
}
