/*
 * Abstract ranker shared by every effect-specific target AI. FilterAndFindMaxTarget applies the
 * virtual IsTargetable, skips ranking when zero or one avatar is left, and otherwise calls the
 * subclass's FindMaxTargetImpl. The protected helpers make each ranking step soft: they return the
 * input unchanged when a step would leave nothing, so a ranking never empties a nonempty candidate
 * set.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// コマンドの効果対象に応じた、
/// 詳細なターゲット選択を行うクラス
/// </summary>
public abstract class BattleCommandTargetAI<T> where T : IBattleAvatarModel<T>
{
    /// <summary>
    /// 実際に選択の優先順位付けを行う処理
    /// </summary>
    protected abstract IEnumerable<BattleAvatar<T>> FindMaxTargetImpl(IEnumerable<BattleAvatar<T>> avatars, CommandData command);

    /// <summary>
    /// 結果があればその結果を、なければ元のリストを返す
    /// </summary>
    protected static IEnumerable<BattleAvatar<T>> FindMaxAllFilter<TResult>(IEnumerable<BattleAvatar<T>> avatars, System.Func<BattleAvatar<T>, TResult> selector)
    {
        // If FindMaxAll yields null or nothing, the input comes back unchanged, so subclasses can
        // chain steps without checking for emptiness.
        var result = avatars.FindMaxAll(x => selector(x));
        if (result.IsNullOrEmpty()) return avatars;
        return result;
    }
    
    /// <summary>
    /// 結果があればその結果を、なければ元のリストを返す
    /// </summary>
    protected static IEnumerable<BattleAvatar<T>> FindMinAllFilter<TResult>(IEnumerable<BattleAvatar<T>> avatars, System.Func<BattleAvatar<T>, TResult> selector)
    {
        var result = avatars.FindMinAll(x => selector(x));
        if (result.IsNullOrEmpty()) return avatars;
        return result;
    }
    /// <summary>
    /// Func<BattleAvatar<T>, bool>に当てはまるものがあればその結果を、
    /// なければ元のリストを返す
    /// </summary>
    protected static IEnumerable<BattleAvatar<T>> WhereFilter(IEnumerable<BattleAvatar<T>> avatars, System.Func<BattleAvatar<T>, bool> selector)
    {
        var result = avatars.WhereOrEmpty(x => selector(x));
        if (result.IsNullOrEmpty()) return avatars;
        return result;
    }
    
    /// <summary>
    /// 結果があればその結果を、なければ元のリストを返す
    /// </summary>
    public IEnumerable<BattleAvatar<T>> FilterAndFindMaxTarget(IEnumerable<BattleAvatar<T>> avatars, CommandData command)
    {
        // 対象外のキャラを削除する
        var result = avatars.WhereOrEmpty(a => IsTargetable(a));
        // 1個しかないのであれば計算をスキップする
        if (result.IsNullOrEmpty() || result.Count() == 1) return result;
        // 優先順位付け処理
        return FindMaxTargetImpl(result, command);
    }

    /// <summary>
    /// ターゲットとして選ぶことができるか
    /// </summary>
    public virtual bool IsTargetable(BattleAvatar<T> avatar)
    {
        // An avatar is targetable when it is neither dead nor escaped. Several subclasses replace
        // this check entirely instead of extending it.
        return !avatar.IsDead && !avatar.Data.IsEscape;
    }
}
