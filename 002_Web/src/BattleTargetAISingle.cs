/*
 * Chooses at most one avatar for single and random target types. Single ally and enemy keep the
 * preselected target when it is targetable and otherwise fall back to the executer's best;
 * previous-hit and tag modes pass no preselected target, so they always take the best candidate.
 * Random modes pick one targetable avatar, and unlisted types return null.
 */
using System.Collections.Generic;
using System.Linq;

public class BattleTargetAISingle<T> : BattleTargetAI<T> where T : IBattleAvatarModel<T>
{
    public BattleTargetAISingle()
    { }

    public override IEnumerable<BattleAvatar<T>> GetTarget(BattleAvatar<T> user, CommandData command, BattleCommandTargetAI<T> executer,
                                                           IEnumerable<BattleAvatar<T>> allies, BattleAvatar<T> allyTarget,
                                                           IEnumerable<BattleAvatar<T>> enemies, BattleAvatar<T> enemyTarget,
                                                           IEnumerable<BattleAvatar<T>> historyTargetList)
    {
        IEnumerable<BattleAvatar<T>> ret = null;

        switch (command.TargetType)
        {
            case CommandProperty.TargetType.SingleAlly:
                ret = Single(allies, allyTarget, executer, command);
                break;

            case CommandProperty.TargetType.SingleEnemy:
                ret = Single(enemies, enemyTarget, executer, command);
                break;

            case CommandProperty.TargetType.SinglePrevHit:
                // Passing null forces the FilterAndFindMaxTarget fallback over the previous-hit
                // list.
                ret = Single(historyTargetList, null, executer, command);
                break;

            case CommandProperty.TargetType.RandomAlly:
                ret = Random(allies, executer);
                break;

            case CommandProperty.TargetType.RandomEnemy:
                ret = Random(enemies, executer);
                break;

            case CommandProperty.TargetType.SingleTag:
            {
                var aragamiCommand = ToAragamiCommand(command);
                // Allies are filtered by TagNumber equal to the command's TargetTypeOption, read
                // from it as AragamiCommandData, before the best candidate is chosen.
                ret = Single(allies.Where(e => e.Data.TagNumber == aragamiCommand.TargetTypeOption), null, executer, command);
            }
            break;

            default:
                break;
        }
        return ret;
    }
}
