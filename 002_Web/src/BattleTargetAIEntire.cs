/*
 * Selects every targetable avatar in the group named by the command's TargetType: all allies, all
 * enemies, the previous-hit list, allies whose TagNumber equals the command's TargetTypeOption, or
 * allies whose AlignmentOrder equals it. Any other target type returns null, not an empty
 * sequence.
 */
using System.Collections.Generic;
using System.Linq;

public class BattleTargetAIEntire<T> : BattleTargetAI<T> where T : IBattleAvatarModel<T>
{
    public BattleTargetAIEntire()
    { }

    public override IEnumerable<BattleAvatar<T>> GetTarget(BattleAvatar<T> user, CommandData command, BattleCommandTargetAI<T> executer,
                                                           IEnumerable<BattleAvatar<T>> allies, BattleAvatar<T> allyTarget,
                                                           IEnumerable<BattleAvatar<T>> enemies, BattleAvatar<T> enemyTarget,
                                                           IEnumerable<BattleAvatar<T>> historyTargetList)
    {
        IEnumerable<BattleAvatar<T>> ret = null;

        switch (command.TargetType)
        {
            case CommandProperty.TargetType.EntireAlly:
                ret = Entire(allies, executer);
                break;

            case CommandProperty.TargetType.EntireEnemy:
                ret = Entire(enemies, executer);
                break;

            case CommandProperty.TargetType.EntirePrevHit:
                ret = Entire(historyTargetList, executer);
                break;

            case CommandProperty.TargetType.EntireTag:
            {
                var aragamiCommand = ToAragamiCommand(command);
                // The option is read from the command cast to AragamiCommandData, and the Where is
                // lazy, so the cast result is used only when the sequence is enumerated.
                ret = Entire(allies.Where(e => e.Data.TagNumber == aragamiCommand.TargetTypeOption), executer);
            }
            break;

            case CommandProperty.TargetType.AlignmentOrderFix:
            {
                var aragamiCommand = ToAragamiCommand(command);
                // The same lazy filter, this time comparing AlignmentOrder with TargetTypeOption.
                ret = Entire(allies.Where(a => a.Data.AlignmentOrder == aragamiCommand.TargetTypeOption), executer);
            }
            break;

            default:
                break;
        }
        // Null for unmatched target types, so callers must check before enumerating.
        return ret;
    }
}
