/*
 * Ranks revive targets: only dead avatars can be targeted, the highest MaxHp wins, ties go to the
 * highest Strength, and any ties left after that all come back.
 */
using System.Collections.Generic;
using System.Linq;
/// <summary>
/// リバイブの評価
/// </summary>
public class BattleCommandTargetAIRevive<T> : BattleCommandTargetAI<T> where T : IBattleAvatarModel<T>
{
    public override bool IsTargetable(BattleAvatar<T> avatar)
    {
        // 死んでいなければ対象外
        return avatar.IsDead;
    }
    
    protected override IEnumerable<BattleAvatar<T>> FindMaxTargetImpl(IEnumerable<BattleAvatar<T>> avatars,
        CommandData command)
    {
        // 最大値が大きい方を優先する(体力が大きい方が回復する)
        avatars = FindMaxAllFilter(avatars,a => a.MaxHp);
        if (avatars.Count() == 1) return avatars;
        
        // 力が高い順に並べる
        return FindMaxAllFilter(avatars,a => a.Data.Status.Strength);
    }
}
