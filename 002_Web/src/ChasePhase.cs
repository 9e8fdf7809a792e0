/*
 * Follow-up phase after the ally turn. It turns off enemy weak points and clears Replacement
 * markers. It then orders living allies by TimeOfLastAction, applies Apraxia, and runs each ally's
 * additional command in turn, spaced by ActionIntervalTime, until all their animations end. At
 * most one Himegami command then fires, from the most recently acting yaorozu avatar that has one
 * set. In a connected multiplayer battle it syncs the chase commands with other players and
 * replays their supports as hits and commands, adding combo. Finally the combo is reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 追撃フェイズ
/// </summary>
public class ChasePhase<T> : ActionPhase<T> where T : IBattleAvatarModel<T>
{
	public override IEnumerator Execute(TurnInfo<T> turnInfo)
	{
        var enemies = turnInfo.Ruler.GetEnemies(BattleInfo.Team.Ally);
        foreach( var enemy in enemies ) {
            {
                var weakPoint = enemy.Data.AbnormalControl.GetState<AbnormalWeakPoint>(CommandProperty.AbnormalType.WeakPoint);
                if ( weakPoint != null ) {
                    weakPoint.Enable = false;
                }
            }
            {
                var replacement = enemy.Data.AbnormalControl.GetState<AbnormalReplacement>(CommandProperty.AbnormalType.Replacement);
                if ( replacement != null ) {
                    yield return replacement.ClearMarker();
                }
            }

        }

        // aliveAlly is not materialized, so every later enumeration (ToList, the Apraxia loop,
        // Reverse) sorts again by the current TimeOfLastAction values.
        var aliveAlly = from avatar in turnInfo.Ruler.GetAliveAlly(BattleInfo.Team.Ally)
            orderby avatar.Data.TimeOfLastAction
            select avatar;

        var chaseAlly = (from avatar in aliveAlly
                    where avatar.HasAdditionalCommand
                    select avatar).ToList();
        // The commands are captured before any chase action runs; this list is what the
        // multiplayer sync sends.
        var chaseCommands = (from a in chaseAlly
                             select new Pair<BattleCharacterData, BattleCommandData>(a.Data, a.Data.AdditionalCommand)
                            ).ToList();
        // Apraxia runs after chaseAlly is fixed, so it does not change which allies are in the
        // chase list.
        foreach (var avatar in aliveAlly)
        {
            DoAbnormalState(avatar, CommandProperty.AbnormalType.Apraxia);
        }

		if (chaseAlly.HasAny())
		{
			foreach (var avatar in chaseAlly)
			{
				avatar.ExecuteChaseAction();
                // The interval is also waited after the last chase action.
                yield return new WaitForSeconds(BattleParameter.Param.ActionIntervalTime);
            }

            // 追撃が全部終わるまで待つ
            while (chaseAlly.Count(a => a.IsAnimating) != 0)
            {
                yield return null;
            }
		}

        // 次の央華
        foreach (var avatar in aliveAlly.Reverse())
        {
            var yaorozu = avatar as BattleYaorozuAvatar<T>;
            if ( yaorozu == null ) {
                continue;
            }
            if (!yaorozu.IsSetHimegami)
            {
                continue;
            }
            yaorozu.ExecuteHimegamiCommand();
            break;
        }

        // The sync runs only while a multiplayer connection is active; the combo reset below runs
        // either way.
        if ( Battle.IsMultiBattleConnecting ) {
            yield return WaitForMultiSync(chaseCommands, turnInfo);
        }
		turnInfo.ResetCombo();
	}

    /// <summary>
    /// マルチの全員の追撃を待ち、援護とチェイスを処理する
    /// </summary>
    /// <returns>The multi sync.</returns>
    /// <param name="chaseCommands">Chase commands.</param>
    /// <param name="turnInfo">Turn info.</param>
    IEnumerator WaitForMultiSync(List<Pair<BattleCharacterData, BattleCommandData>> chaseCommands, TurnInfo<T> turnInfo)
    {
        // Without a controller, nothing is synced or replayed.
        var controller = Battle.GetMultiController();
        if (controller)
        {
            // The sync coroutine fills result; result.V is read only after that coroutine has
            // finished.
            var result = new Ref<BattleSendTurnData[]>();
            yield return controller.WaitForSyncAllTurnData(turnInfo.CurrentWaveNo, turnInfo.TurnNo, chaseCommands, result);

            // 援護が１つでもあればコンボを足す

            foreach (var support in result.V.SelfOrEmpty())
            {
                // A player with no support is skipped entirely: no combo, no banner, no waits.
                if (!support.HasAnySupport) continue;

                // Adds one combo per supporting player, whatever the number of hits or commands.
                turnInfo.AddCombo(1);

                yield return BattleHud.WaitForShowMultiSupportBannerOrSkip(support.playerName_, "による援護");

                foreach (var info in support.enemies_)
                {
                    // Enemies are matched by AlignmentOrder. If no enemy matches, the entry is
                    // skipped.
                    var enemy = turnInfo.Ruler.GetIEnemies(BattleInfo.Team.Ally).FirstOrDefault(x => x.Data.AlignmentOrder == info.order_);
                    if (enemy == null) continue;

                    // Damage and abnormal hits are applied inside the effect callback, not at
                    // once; the fixed TotalHitSeconds wait below does not depend on when the
                    // callback fires.
                    enemy.Model.GenerateMultiHitEffect(() =>
                    {
                        // The attacker is null because the hit comes from another player.
                        ExecuteHit(turnInfo, new BattleHitInfo<T> (null, enemy, CommandProperty.EffectType.Attack, enemy.Model.BasePosition, amount : info.damage_));
                        foreach (var abnormal in info.abnormalConditionId_)
                        {
                            ExecuteHit(turnInfo, new BattleAbnormalHitInfo<T>(null, enemy, abnormal.id_, abnormal.amount_));
                        }
                    });
                }
                yield return new WaitForSeconds(controller.MultiParam.TotalHitSeconds); // 全員の最大

                foreach (var command in support.allies_.commands_)
                {
                    // Commands are built with no actor; a command that fails to load is skipped
                    // without the interval wait.
                    var commandData = BattleCommandData<CommandData>.LoadNoActorCommand(command.id_, command.charaHitNum_, command.charaElement_, command.commandType_);
                    if (commandData != null)
                    {
                        ActCommand(turnInfo, commandData);
                        yield return new WaitForSeconds(controller.MultiParam.ChaseCommandInterval);
                    }
                }
                yield return new WaitForSeconds(controller.MultiParam.PlayerInterval);
            }

            // Runs only after every player's support has been replayed.
            controller.ClearTurnData();
            BattleHud.FinishTotalDamageTexts();
        }
    }

    /// <summary>
    /// 攻撃一個分の処理
    /// </summary>
    /// <returns>The hit.</returns>
    /// <param name="attacker">Attacker.</param>
    /// <param name="reciever">Reciever.</param>
    /// <param name="command">Command.</param>
    /// <param name="hitPoint">Hit point.</param>
    void ExecuteHit(TurnInfo<T> turnInfo, BattleHitInfo<T> hitInfo)
    {
        // The handler is chosen from the hit's effect type.
        var func = turnInfo.Ruler.CommandExecuter.GetBattleCommand(hitInfo.CommandEffectType);
        func.Action(hitInfo);
    }

    void ExecuteHit(TurnInfo<T> turnInfo, BattleAvatar<T> attacker, BattleAvatar<T> reciever, BattleCommandData command,UnityEngine.Vector3 hitPoint)
    {
        // attacker may be null, and then the command option is looked up with null data.
        turnInfo.Ruler.CommandExecuter.Exec(attacker, reciever, command, hitPoint, turnInfo.Ruler.GetCommandOption(attacker != null ? attacker.Data : null));
    }

    void ActCommand(TurnInfo<T> turnInfo, BattleCommandData command)
    {
        // A null command does nothing.
        if (command == null) return;

		// 二度同じユニットを対象にしていたら諦める
		var targetList = new HashSet<BattleAvatar<T>>(GetTargets(turnInfo.Ruler, command.Data).ToList());

		foreach (var target in targetList)
		{
			// サポートで得られた命中したかのフラグは反映しないで命中率から計算
			if (BattleCalculator.CalcCommandSuccess(null, target.Data, command.Data))
			{
				// Each hit lands at the target's base position.
				ExecuteHit(turnInfo, null, target, command, target.Model.BasePosition);
			}
		}
    }

    IEnumerable<BattleAvatar<T>> GetTargets(BattleRuler<T> ruler, CommandData command)
    {
		// Targets are resolved from the ally team's side, with no actor and an empty exclusion
		// list.
		BattleInfo.Team team = BattleInfo.Team.Ally;

		var aliveAllies = ruler.GetIAllies(team);
		var aliveEnemies = ruler.GetIEnemies(team);

		var targetAlly = ruler.GetTargetAlly(team);
		var targetEnemy = ruler.GetTargetEnemy(team);
		
        return ruler.TargetAI.GetTargetFromForYaorozu(null, command, aliveAllies, targetAlly, aliveEnemies, targetEnemy, Enumerable.Empty<BattleAvatar<T>>());
    }
}
