/*
 * Ranks heal targets for three kinds of heal: conditions flagged IsRepair, HP and SP. Each class
 * narrows by one score at a time and returns as soon as one avatar is left. The helpers fall back
 * to the previous set when a step keeps nobody, so ties reach the caller.
 */
using System.Collections.Generic;
using System.Linq;
/// <summary>
/// 状態異常を治療する対象をAIで優先するかMin-Maxで決める
/// </summary>
public class BattleCommandTargetAIHealCondition<T> : BattleCommandTargetAI<T> where T : IBattleAvatarModel<T>
{
    public override bool IsTargetable(BattleAvatar<T> avatar)
    {
        // 治療可能な状態異常がかかっていなければ終了
        return base.IsTargetable(avatar) &&
               avatar.Data.AbnormalControl.ValidAny(a => a.IsRepair);
    }
    
    protected override IEnumerable<BattleAvatar<T>> FindMaxTargetImpl(IEnumerable<BattleAvatar<T>> avatars,
        CommandData command)
    {
        avatars = WhereFilter(avatars, a => a.Condition == BattleCharacterProperty.Condition.Health);
        // 1体だけなら処理を続行しない
        if (avatars.Count() == 1) return avatars;
        
        // 回復可能状態異常の数が一番多いかを評価する
        avatars = FindMaxAllFilter(avatars, x => x.Data.AbnormalControl.ValidCount(y => y.IsRepair));
        if (avatars.Count() == 1) return avatars;

        // 回復可能状態異常の合計追加効果で優先順位が決まる
        return FindMaxAllFilter(avatars, x =>
            x.Data.AbnormalControl.
                GetValidStateList().Where(a => a.IsRepair).Sum(b => b.AddedOptionValue));
    }
}
/// <summary>
/// HPを回復するので、現在のHPが低い対象を優先する
/// </summary>
public class BattleCommandTargetAIHealHp<T> : BattleCommandTargetAI<T> where T : IBattleAvatarModel<T>
{
    protected override IEnumerable<BattleAvatar<T>> FindMaxTargetImpl(IEnumerable<BattleAvatar<T>> avatars,
        CommandData command)
    {
        // 0~1の割合が少ない方を優先する
        var result = FindMinAllFilter(avatars, a => 1.0f * a.Hp / a.MaxHp);
        if (result.Count() == 1) return result;
        // 最大値が大きい方を優先する(体力が大きい方が回復する)
        return FindMaxAllFilter(result,a => a.MaxHp);
    }
}
/// <summary>
/// SPを回復するので、現在のSPが低い対象を優先する
/// </summary>
public class BattleCommandTargetAIHealSp<T> : BattleCommandTargetAI<T> where T : IBattleAvatarModel<T>
{
    /// <summary>
    /// Replaces the base check, so only the Health condition decides who can be targeted; the base
    /// dead and escaped checks are not applied.
    /// </summary>
    public override bool IsTargetable(BattleAvatar<T> avatar)
    {
        // 体力あり以外では実質ターゲットにしない
        return avatar.Condition == BattleCharacterProperty.Condition.Health;
    }
    protected override IEnumerable<BattleAvatar<T>> FindMaxTargetImpl(IEnumerable<BattleAvatar<T>> avatars,
        CommandData command)
    {
        // 最大SP-現在のSPを求め、数値が最大数値の一番大きいものを優先する
        avatars = FindMaxAllFilter(avatars, x => x.MaxSp - x.Sp);
        if (avatars.Count() == 1) return avatars;

        // 現在のSP * 大きい最大SPで表示するSPも変わることから優先順位をつける
        avatars = FindMinAllFilter(avatars, x => x.Sp);
        return FindMaxAllFilter(avatars, x => x.MaxSp);
    }
}
