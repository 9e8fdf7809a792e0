/*
 * Aragami counter phase after the ally actions. Cursed damage is first applied to living allies,
 * and the phase stops if none remain. Living enemies are then made actable, get Apraxia, and run
 * counters in stages. Asphyxial aragami run their asphyxial counters; those still asphyxial then
 * grant drops and go to a dead end. Healthy aragami then run Act and State counters.
 * tableSwitchedAragami is shared through the onSwitchTable callback: an aragami whose counter
 * switches its command table skips the rest of its counters. Finally counter requirements are
 * cleared and every aragami is made unactable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// アラガミのカウンター処理のフェイズ
/// </summary>
public class CounterPhase<T> : ActionPhase<T> where T : IBattleAvatarModel<T>
{
	public override IEnumerator Execute(TurnInfo<T> turnInfo)
	{
        foreach (var avatar in turnInfo.Ruler.GetIAliveAllies(BattleInfo.Team.Ally))
        {
            var cursedDamage = avatar.Data.AbnormalControl.GetState<AbnormalCursedDamage>(CommandProperty.AbnormalType.CursedDamage);              
            // Called for every living ally, whether or not a CursedDamage state is present.
            AbnormalStateExecutor.Execute(avatar, cursedDamage);
        }

		// If cursed damage left no living allies, the phase ends before any counter, drop or dead
		// end.
		if (turnInfo.Ruler.GetIAliveAllies(BattleInfo.Team.Ally).IsNullOrEmpty()) yield break;

		// 生存さが止まっているものも動いた状態にする
		ReleaseAction(turnInfo.Ruler.Members.GetIAliveEnemies(BattleInfo.Team.Ally), true);

        var enemies = turnInfo.Ruler.GetIAragamiAvatars();
        foreach (var avatar in enemies)
        {
            DoAbnormalState(avatar, CommandProperty.AbnormalType.Apraxia);
            // Every aragami gets its asphyxial queue; only those in the Asphyxial condition use it
            // below.
            avatar.SetupCounterQue(CommandProperty.CounterType.Asphyxial);
        }

        var tableSwitchedAragami = new HashSet<BattleAragamiAvatar<T>>();
        Action<BattleAragamiAvatar<T>> onSwitchTable = id => tableSwitchedAragami.Add(id);

        {
            // 「窒息」の処理
            var asphyxialCounter = (from avatar in enemies where avatar.Condition == BattleCharacterProperty.Condition.Asphyxial select avatar).ToList();
            foreach (var aragami in asphyxialCounter)
            {
                if (!aragami.CounterCommandTarget.HasAsphxialCounter()) continue;

                // Stops this aragami's counter as soon as it leaves Asphyxial or
                // IsBreakActionForEnemy reports true.
                Func<bool> breakCheck = () => aragami.Condition != BattleCharacterProperty.Condition.Asphyxial ||
                                              IsBreakActionForEnemy(turnInfo);

                yield return ExecuteCounterAction(aragami, CommandProperty.CounterType.Asphyxial, breakCheck, onSwitchTable);
                yield return new WaitForSeconds(BattleParameter.Param.ActionIntervalTime);
            }
            while (asphyxialCounter.Count(a => a.IsAnimating) != 0)
            {
                yield return null;
            }
        }
        // 「窒息」状態のアバターの処理
        var asphyxialAvatars = (from avatar in enemies where avatar.Condition == BattleCharacterProperty.Condition.Asphyxial select avatar).ToList();
        bool isFinishDropAnimation = false;
        // The drop animation starts before the dead ends and is awaited only later, so the two
        // overlap.
        ApplyDrops(turnInfo, asphyxialAvatars.Select(a => (BattleAvatar<T>)a), () => isFinishDropAnimation = true);

        // 「窒息」状態の終了処理
        if ( asphyxialAvatars.HasAny() ){
            foreach (var avatar in asphyxialAvatars)
            {
                avatar.ToDeadEnd();
            }

            // Waits until every asphyxial aragami's model reports the dead-end state.
            yield return new WaitWhile(() => asphyxialAvatars.Any(a => !a.Model.IsDeadEndState()));
        }

        yield return new WaitUntil(() => isFinishDropAnimation); // ドロップのアニメーションが終わるのを待つ
        foreach( var avatar in enemies.Where(x=>x.IsActable) ) {
            // Only aragami still actable get Act and State queues.
            avatar.SetupCounterQue(CommandProperty.CounterType.Act);
            avatar.SetupCounterQue(CommandProperty.CounterType.State);
        }

        {
            // 通常行動カウンターの処理
            var normalCounter = (from avatar in enemies where avatar.Condition == BattleCharacterProperty.Condition.Health && avatar.CounterCommandTarget.HasNormalCounter() select avatar).ToList();
            // Only aragami in Health condition with a normal counter take part.
            foreach (var avatar in normalCounter)
            {
                var aragami = avatar;

                Func<bool> breakCheck = () => IsBreakActionForEnemy(turnInfo);

                if (tableSwitchedAragami.Any(a => a == aragami)) // コマンドテーブルを切り替えたアラガミには行動カウンターを発動させない
                    continue;
                yield return ExecuteCounterAction(aragami, CommandProperty.CounterType.Act, breakCheck, onSwitchTable);

                // Checked again because the Act counter itself may have switched the table; in
                // that case the State counter is skipped.
                if (tableSwitchedAragami.Any(a => a == aragami))
                    continue;
                yield return ExecuteCounterAction(aragami, CommandProperty.CounterType.State, breakCheck, onSwitchTable);

                // The interval is waited even when the State counter was skipped.
                yield return new WaitForSeconds(BattleParameter.Param.ActionIntervalTime);
            }
        }

        // カウンター系の処理を中断させる要因のフラグの解除
        foreach (var aragami in enemies)
        {
            // Applied to every aragami, whether or not it countered.
            aragami.ClearCounterRequirements();
            aragami.IsActable = false;
        }
	}

	/// <summary>
	/// ドロップアイテムの付与
	/// </summary>
	protected virtual void ApplyDrops(TurnInfo<T> turnInfo, IEnumerable<BattleAvatar<T>> asphyxialAvatars,
		Action onFinish)
	{
        // The mana tier comes from this turn's combo count and is handed to the drop animation.
        var comboMana = Battle.GetComboTable().GetComboManaOrDefault(turnInfo.ThisTurnComboCount);
		var list = turnInfo.Ruler.DropItemHolder.AddDropItemsBy(turnInfo.Ruler.CurrentWaveNo, asphyxialAvatars);

        PlayDropAnimation(list, comboMana, onFinish);
	}

    /// <summary>
    /// ドロップのアニメーション表示
    /// </summary>
    /// <returns>The drop animation.</returns>
    /// <param name="drops">Drops.</param>
    protected virtual void PlayDropAnimation(List<EnemyDropItem<T>> drops, ComboMana mana, Action onFinish)
    {
		// The base version plays nothing and calls onFinish at once, so the wait on
		// isFinishDropAnimation passes right away.
		if (null != onFinish)
			onFinish();
    }

    IEnumerator ExecuteCounterAction(BattleAragamiAvatar<T> aragami, CommandProperty.CounterType type, Func<bool> isBreak, Action<BattleAragamiAvatar<T>> onSwitchTable)
    {
        // Selects the queue for this counter type before it is iterated.
        aragami.CounterCommandTarget.SetCurrent(type);
		foreach (var command in aragami.CounterCommandTarget.Current)
		{
            // Checked before each command, so a command that has already started always runs to
            // its end.
            if( isBreak.Invoke() ) {
                break;
            }

			yield return ExecuteCounterAction(aragami, command.command_);

            // Any commands after a table switch are dropped, and the aragami is recorded so later
            // stages skip it.
            if (command.command_.Data.EffectType == CommandProperty.EffectType.ChangeCommandTable)
            {
                onSwitchTable.Invoke(aragami);
                break;
            }
		}
        yield break;
    }

    IEnumerator ExecuteCounterAction(BattleAragamiAvatar<T> aragami, BattleCommandData command)
    {
        aragami.ExecuteCounterAction(command);
        // Returns only once the model stops animating.
        yield return new WaitWhile(() => aragami.Model.IsAnimating);
    }
}
