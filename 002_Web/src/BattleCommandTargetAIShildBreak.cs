/*
 * Targets avatars that carry BaiSema abnormal states: only avatars the base accepts and that hold
 * a valid BaiSema state pass. From the healthy avatars it keeps those with the most BaiSema
 * states, then those with the highest summed AddedOptionValue, and it returns early as soon as one
 * candidate remains.
 */
using System.Collections.Generic;
using System.Linq;

public class BattleCommandTargetAIShildBreak<T> : BattleCommandTargetAI<T> where T : IBattleAvatarModel<T>
{
    public BattleCommandTargetAIShildBreak()
    { }

    public override bool IsTargetable(BattleAvatar<T> avatar)
    {
        return base.IsTargetable(avatar) &&
              avatar.Data.AbnormalControl.ValidAny(a => a.Data.Type == CommandProperty.AbnormalType.BaiSema);
    }

    protected override IEnumerable<BattleAvatar<T>> FindMaxTargetImpl(IEnumerable<BattleAvatar<T>> avatars, CommandData command)
    {
        // 生きているアバター
        avatars = WhereFilter(avatars, a => a.Condition == BattleCharacterProperty.Condition.Health);

        if (avatars.Count() == 1)
        {
            return avatars;
        }

        avatars = FindMaxAllFilter(avatars, x => x.Data.AbnormalControl.ValidCount(a => a.Data.Type == CommandProperty.AbnormalType.BaiSema));
        if (avatars.Count() == 1)
        {
            return avatars;
        }

        // Ties on count are broken by the total AddedOptionValue of each avatar's valid BaiSema
        // states.
        return FindMaxAllFilter(avatars, x => x.Data.AbnormalControl.GetValidStateList().Where(a => a.Data.Type == CommandProperty.AbnormalType.BaiSema).Sum(b => b.AddedOptionValue));
    }
}
