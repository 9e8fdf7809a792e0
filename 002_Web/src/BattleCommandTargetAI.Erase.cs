/*
 * Picks who a cure command for IsRemove conditions should treat. Only avatars that pass the base
 * check and carry at least one such condition are targetable; the one with the most such
 * conditions wins, and ties go to the largest summed AddedOptionValue.
 */
using System.Collections.Generic;
using System.Linq;
/// <summary>
/// 状態異常を治療する対象をAIで優先するかMin-Maxで決める
/// </summary>
public class BattleCommandTargetAIEraseCondition<T> : BattleCommandTargetAI<T> where T : IBattleAvatarModel<T>
{
    public override bool IsTargetable(BattleAvatar<T> avatar)
    {
        // 治療可能な状態異常がかかっていなければ終了
        return base.IsTargetable(avatar) &&
               avatar.Data.AbnormalControl.ValidAny(a => a.IsRemove);
    }
    
    protected override IEnumerable<BattleAvatar<T>> FindMaxTargetImpl(IEnumerable<BattleAvatar<T>> avatars,
        CommandData command)
    {
        avatars = WhereFilter(avatars, a => a.Condition == BattleCharacterProperty.Condition.Health);
        // 1体だけなら処理を続行しない
        if (avatars.Count() == 1) return avatars;
        
        // 治療可能状態異常の数が一番多いかを評価する
        avatars = FindMaxAllFilter(avatars, x => x.Data.AbnormalControl.ValidCount(y => y.IsRemove));
        // Returning here skips the summing pass once the count alone has settled the choice.
        if (avatars.Count() == 1) return avatars;

        // 治療可能状態異常の合計追加効果で優先順位が決まる
        return FindMaxAllFilter(avatars, x =>
            x.Data.AbnormalControl.
                GetValidStateList().Where(a => a.IsRemove).Sum(b => b.AddedOptionValue));
    }
}
