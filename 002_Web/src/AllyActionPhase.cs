/*
 * Runs the ally turn: a banner and sound, a ruler cache refresh, start-of-turn abnormal updates,
 * then an action loop. actionRequests_ is the state shared between RequestAction, which queues
 * player or auto-mode requests, and WaitForAllAction, which pops and runs them one at a time. The
 * loop ends when no ally is actable or animating and the queue is empty, or when IsBreakActionFor
 * reports the battle should stop. Leftover requests are then dropped, all allies are made
 * unactable, and the phase waits for enemy ReflectReact markers to finish before targets are
 * reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;


/// <summary>
/// 味方のActionフェイズの処理
/// </summary>
public class AllyActionPhase<T> : ActionPhase<T> where T : IBattleAvatarModel<T>
{
	/// <summary>
	/// アクションリクエストリスト
	/// </summary>
	List<Request> actionRequests_ = new List<Request>();

	/// <summary>
	/// 入力待ちのアバターのアクションリクエストを作成(順番待ち)
	/// </summary>
	/// <param name="avatar">Avatar.</param>
	/// <param name="command">Command.</param>
	public virtual void RequestAction(BattleAvatar<T> avatar, BattleCommandData command)
	{
		// 既にアクションのリクエストを送っていたら何もしない
        if ( IsWatingAction(avatar) ) {
            return;
        }
        // The command is cached on the avatar before the request is queued, so the cache holds the
        // pending action while it waits its turn.
        avatar.SetActionCache(command.Data);
		actionRequests_.Add(new Request(avatar, command));
	}

	/// <summary>
	/// 指定されたアバターがアクションリクエストしているかどうか返す
	/// </summary>
	/// <returns><c>true</c>, if action was requestd, <c>false</c> otherwise.</returns>
	/// <param name="avatar">Avatar.</param>
    public bool IsWatingAction(BattleAvatar<T> avatar) {
        // Matches the avatar by reference against every queued request.
        for( var i = 0; i < actionRequests_.Count; ++i ) {
            if ( actionRequests_[i].avatar_ == avatar ) {
                return true;
            }
        }
        return false;
    }

	/// <summary>
	/// リクエストキューのクリア
	/// </summary>
	public void ClearActionRequestQueue()
	{
		actionRequests_.Clear();
	}

	/// <summary>
	///	 状態異常更新(味方)
	/// </summary>
	/// <returns>The abnormal state.</returns>
	/// <param name="turnInfo">Turn info.</param>
	/// <param name="team">Team.</param>
	IEnumerator UpdateAbnormalState(TurnInfo<T> turnInfo, BattleInfo.Team team) 
	{
        var ruler = turnInfo.Ruler;
        var avatars = ruler.GetAllies(team);
        var enemies = ruler.GetEnemies(team);

		// 疲労、麻痺が効いているか
		foreach (var avatar in avatars)
		{
            // Only Apraxia and Paralysis are processed for allies here.
            DoAbnormalState(avatar, CommandProperty.AbnormalType.Apraxia, CommandProperty.AbnormalType.Paralysis);
		}

        foreach( var enemy in enemies ) {

            {
                // Re-enables each enemy's WeakPoint state for the ally turn; ChasePhase turns it
                // off again afterwards.
                var state = enemy.Data.AbnormalControl.GetState(CommandProperty.AbnormalType.WeakPoint);
                if ( state != null ) {
                    var weakPoint = state as AbnormalWeakPoint;
                    weakPoint.Enable = true;
                }
            }

            {
				// 【高潮反射】解除
                var replacement = enemy.Data.AbnormalControl.GetState<AbnormalReplacement>(CommandProperty.AbnormalType.Replacement);
                if ( replacement != null ) {
                    // Each ClearMarker is awaited, so enemies are handled one after another.
                    yield return replacement.ClearMarker();
                }
            }
            {
                var state = enemy.Data.AbnormalControl.GetState(CommandProperty.AbnormalType.CursedFlame);
                if ( state != null ) {
                    var cursedFlame = state as AbnormalCursedFlame;
                    cursedFlame.ClearBullet();
                }
            }
        }
	}

	/// <summary>
	///　アバターのアクション
	/// </summary>
	/// <returns>The action.</returns>
	protected virtual IEnumerator WaitForAllAction(TurnInfo<T> turnInfo)
    {
        var ruler = turnInfo.Ruler;
        var avatars = ruler.Members.GetAllies(BattleInfo.Team.Ally);
        var enemies = ruler.Members.GetEnemies(BattleInfo.Team.Ally);

		// アシストの処理を先にする
		yield return WaitForAssist(turnInfo);

        // The outer loop keeps running while any ally can still act or is mid-animation, even with
        // an empty queue, so new input or auto requests can arrive on later frames.
        while (avatars.Any(a => a.IsActable || a.IsAnimating) 
               || actionRequests_.Any()) {

            while( actionRequests_.Any() ) {

                // Takes the oldest request.
                var ally = ListEx.PopFirst(actionRequests_);
                bool next = false;
                // The subscription takes only the first signal, and a value, an error or
                // completion all set next. Disposing it at the end of the using block ends the
                // subscription once the wait is over.
                using( ally.avatar_.Model.OnAllowNextActionAsObservable()
                      .FirstOrDefault()
                      .Subscribe( _ => next = true, _ => next = true, () => next = true)
                     ) {
                    ally.Action();
                    // Skips one frame, so the wait condition is first checked on the frame after
                    // Action is called.
                    yield return null;
                    // 次のアクションが行われるか、今のアクションが終了するまでWAIT
                    yield return new WaitUntil(() => ( next || !ally.avatar_.IsAnimating));
                }
            }

            // Checked after each queue drain; anything queued after the break is discarded by
            // ClearActionRequestQueue below.
            if (IsBreakActionFor(BattleInfo.Team.Ally, turnInfo)) {
                break;
            }

			// 自動モード
			if (BattleHud.IsAutoMode)
			{
                // At most one auto request per frame: the first ally in list order that is
                // actable, not animating and not already queued.
                var actor = avatars.FirstOrDefault(x => !IsWatingAction(x) && !x.IsAnimating && x.IsActable);
				if (actor != null)
				{
					RequestAction(actor, actor.Data.BasicCommand);
				}
			}

            yield return null;
        }

		// Empties requests left behind when the loop exited through the break.
		ClearActionRequestQueue();

		foreach (var avatar in avatars)
        {
            avatar.IsActable = false;
        }

        {
            // The query stays deferred, so WaitWhile re-runs it on every check and enemies that
            // lose their ReflectReact state stop counting.
            var replaces = from e in enemies
                select e.Data.AbnormalControl.GetState<AbnormalReplacement>(CommandProperty.AbnormalType.ReflectReact)
                into s where s != null select s;
            yield return new WaitWhile(() => replaces.Any(r=> r.HasMarkerEffect()));
        }

        
	}

	/// <summary>
	/// Order matters: the ally cache is rebuilt before abnormal updates, actions run next, and
	/// targets are reset only after every action has finished.
	/// </summary>
	public override IEnumerator Execute(TurnInfo<T> turnInfo)
	{
		BattleHud.ShowBannerOrSkip(BattleBanner.Type.TurnAlly);
		AudioManager.PlaySe(Se.SPhase, 1);

		// 死亡等の条件でターゲット不在になりえるためここでも解決しておく
        turnInfo.Ruler.SetAllyActionPhaseCache();

		yield return UpdateAbnormalState(turnInfo, BattleInfo.Team.Ally);

		yield return WaitForAllAction(turnInfo);

        turnInfo.Ruler.ResetTarget(BattleInfo.Team.Ally);

	}

    /// <summary>
    /// Pairs a queued avatar with its command; Action hands the command to that avatar.
    /// </summary>
    class Request
    {
        public BattleAvatar<T> avatar_;
        public BattleCommandData command_;

        public Request(BattleAvatar<T> avatar, BattleCommandData command)
        {
            this.avatar_ = avatar;
            this.command_ = command;
        }

        public void Action(){ avatar_.Action(command_); }
    }
}
