/*
 * Controller for terminate-type commands. It waits for the command's animation start delay, then
 * has the avatar's owner execute a hit against itself at the model's current position. It selects
 * no targets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleModelControllerTerminate : BattleModelController {

  public BattleModelControllerTerminate() {
  }

  public override IEnumerator ActOneCommand(BattleAvatarModel model, BattleCommandData command, List<BattleAvatar<BattleAvatarModel>> targets, int playNum, bool isLastCommand, System.IDisposable prevLoopStream, System.Action<System.IDisposable> loopStreamCallback) {
    yield return new WaitForSeconds(command.AnimationData.WaitingTime2AnimationStart);
    // The owner is both attacker and target here, and the targets and loop-stream parameters are
    // ignored.
    model.Owner.ExecuteHit(model.Owner, command, model.CurrentPosition);
  }

  public override HashSet<BattleAvatar<BattleAvatarModel>> GetTargets(BattleAvatar<BattleAvatarModel> owner, CommandData data, List<BattleAvatar<BattleAvatarModel>> historyTargets) {
    return new HashSet<BattleAvatar<BattleAvatarModel>>();
  }
}
