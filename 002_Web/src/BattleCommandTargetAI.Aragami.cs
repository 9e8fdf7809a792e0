/*
 * Ranks which avatars an enemy-side (Aragami) command hits. The base FilterAndFindMaxTarget first
 * drops avatars that fail IsTargetable, and here that check is HasHp alone. FindMaxTargetImpl then
 * narrows the rest to the highest Hate and returns them in random order.
 */
using System.Collections.Generic;
using System.Linq;
/// <summary>
/// 状態異常を加える対象をAIで優先するかMin-Maxで決める
/// </summary>
public class BattleCommandTargetAIAragamiAttackCondition<T> : BattleCommandTargetAI<T> where T : IBattleAvatarModel<T>
{
    protected override IEnumerable<BattleAvatar<T>> FindMaxTargetImpl(IEnumerable<BattleAvatar<T>> avatars,
        CommandData command)
    {
        // 体力あり以外はターゲット外
        avatars = WhereFilter(avatars, a => a.Condition == BattleCharacterProperty.Condition.Health);
        // 状態異常が【付与可能】ならウエイト結果普通にする
        avatars = WhereFilter(avatars, a => a.Data.AbnormalControl.HasValidState(command.AbnormalData.Type));
        avatars = FindMaxAllFilter(avatars, a => a.Data.Hate);
        // Ordering by a fresh Guid per avatar shuffles the Hate ties, so avatars with equal Hate
        // are picked in random order.
        return avatars.OrderBy(a => System.Guid.NewGuid());
    }

    public override bool IsTargetable(BattleAvatar<T> avatar)
    {
        return avatar.HasHp;
    }
}
/// <summary>
/// アラガミでHPダメージ攻撃するだけの評価(単体)
/// </summary>
public class BattleCommandTargetAIAragamiAttackHp<T> : BattleCommandTargetAI<T> where T : IBattleAvatarModel<T>
{
    protected override IEnumerable<BattleAvatar<T>> FindMaxTargetImpl(IEnumerable<BattleAvatar<T>> avatars,
        CommandData command)
    {
        avatars = FindMaxAllFilter(avatars, a => a.Data.Hate);
        return avatars.OrderBy(a => System.Guid.NewGuid());
    }
    public override bool IsTargetable(BattleAvatar<T> avatar)
    {
        return avatar.HasHp;
    }
}
