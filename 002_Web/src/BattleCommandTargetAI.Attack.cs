/*
 * Ranks targets for player-side (Yaorozu) attacks. Each step keeps the best-scoring avatars, and
 * the base helpers fall back to the previous set when a step would keep none.
 */
using System.Collections.Generic;
using System.Linq;
/// <summary>
/// 状態異常を加える対象をAIで優先するかMin-Maxで決める
/// </summary>
public class BattleCommandTargetAIAttackCondition<T> : BattleCommandTargetAI<T> where T : IBattleAvatarModel<T>
{
    protected override IEnumerable<BattleAvatar<T>> FindMaxTargetImpl(IEnumerable<BattleAvatar<T>> avatars,
        CommandData command)
    {
        // 体力あり以外はターゲット外
        avatars = WhereFilter(avatars, a => a.Condition == BattleCharacterProperty.Condition.Health);
        // 状態異常が【付与可能】ならウエイト結果普通にする
        var condType = command.AbnormalData.Type;
        avatars = WhereFilter(avatars, a => a.Data.AbnormalControl.HasValidState(condType));
        // Among avatars that pass the condition filters, the highest Strength wins and ties go to
        // the highest current Hp; any ties left after that all come back.
        avatars = FindMaxAllFilter(avatars, a => a.Data.Status.Strength);
        return FindMaxAllFilter(avatars, a => a.Hp);
    }
}
/// <summary>
/// HPダメージ攻撃するだけの評価(単体)
/// </summary>
public class BattleCommandTargetAIAttackHp<T> : BattleCommandTargetAI<T> where T : IBattleAvatarModel<T>
{
    protected override IEnumerable<BattleAvatar<T>> FindMaxTargetImpl(IEnumerable<BattleAvatar<T>> avatars,
        CommandData command)
    {
        var result = WhereFilter(avatars, a => a.Condition == BattleCharacterProperty.Condition.Health);
        if (result.Count() == 1) return result;

        // 属性相性チェック
        var weakElement = CharacterProperty.WeakElement(command.Element);
        // Prefers avatars whose Element equals CharacterProperty.WeakElement of the command's
        // element, and if none match, WhereFilter keeps every healthy avatar. E.g. three healthy
        // avatars with no match and Hp 30, 10, 10: both 10-Hp avatars are returned.
        result = WhereFilter(result, a => a.Data.Element == weakElement);
        if (result.Count() == 1) return result;

        return FindMinAllFilter(result, a => a.Hp);
    }
}
