/*
 * Two pass-through rankers: one accepts every avatar, dead or escaped included, and returns them
 * unranked; the other accepts none.
 */
using System.Collections.Generic;
/// <summary>
/// フィルタ処理をしない評価
/// </summary>
public class BattleCommandTargetAINoFilter<T> : BattleCommandTargetAI<T> where T : IBattleAvatarModel<T>
{
    protected override IEnumerable<BattleAvatar<T>> FindMaxTargetImpl(IEnumerable<BattleAvatar<T>> avatars, CommandData command)
    {
        return avatars;
    }
    public override bool IsTargetable(BattleAvatar<T> avatar)
    {
        return true;
    }
}
/// <summary>
/// ターゲットを選択しないのでこれで処理する
/// </summary>
public class BattleCommandTargetAINone<T> : BattleCommandTargetAI<T> where T : IBattleAvatarModel<T>
{
    /// <summary>
    /// Because no avatar passes IsTargetable, FilterAndFindMaxTarget returns the empty filter
    /// result before this ranking is reached.
    /// </summary>
    protected override IEnumerable<BattleAvatar<T>> FindMaxTargetImpl(IEnumerable<BattleAvatar<T>> avatars, CommandData command) => avatars;
    // 選択対象にしない
    public override bool IsTargetable(BattleAvatar<T> avatar) => false;
}
