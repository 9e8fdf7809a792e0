/*
 * Plays one command's action for a battle model and decides whether its looping animation carries
 * over to the next command. BattleModelActionStream holds the per-play decisions. A non-null
 * previous loop stream means this play continues an action already running, so the action-effect
 * subscription, the initial bullet wait and the action-state restart are all skipped.
 * ActOneCommand moves the model, waits for its bullets, and passes the loop stream on or disposes
 * it through loopStreamCallback. The escape variant plays the action state directly and hits its
 * own owner.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

internal class BattleModelActionStream
{
    private IDisposable prevLoopAnimationStream_;
    private BattleAvatarModel model_;
    private BattleCommandData command_;
    private int playNum_;

    internal BattleModelActionStream(BattleAvatarModel model, BattleCommandData command, int playNum, IDisposable prevLoopAnimationStream)
    {
        model_ = model;
        command_ = command;
        playNum_ = playNum;
        prevLoopAnimationStream_ = prevLoopAnimationStream;
    }

    public bool ExistPrevStream { get { return prevLoopAnimationStream_ != null; } }

    internal IDisposable GetCreateActionEffectStream()
    {
        // Returns null when continuing a previous loop. A using block over null is legal in C# and
        // disposes nothing.
        return ExistPrevStream ? null : model_.SubscribeActionEffectRequest(command_);
    }

    internal IDisposable GetLoopAnimationStream()
    {
        // A continuing play reuses the stream it was handed instead of subscribing again, so
        // exactly one loop subscription lives across the chained plays.
        return ExistPrevStream ? prevLoopAnimationStream_ : model_.SubscribeLoopAnimationRequest(command_);
    }

    internal bool NeedWaitForBulletWatingTime()
    {
        return !ExistPrevStream && command_.AnimationData.HasAnimation;
    }

    internal bool NeedLoopEnd()
    {
        // With no command or no animation there is nothing to loop, so the loop always ends.
        if (command_ == null || !command_.AnimationData.HasAnimation) return true;

        var nextCommand = command_.NextCommand;
        // The loop is kept when this is a NoMove command with more plays left, or when the next
        // command is a non-escape, animated NoMove command using the same clip name (&& binds
        // tighter than ||). For example, with PlayNum 3, plays 0 and 1 keep the loop and play 2
        // ends it unless the next command chains.
        return !(command_.AnimationData.MoveType == MoveType.NoMove && playNum_ < command_.Data.PlayNum - 1
                || nextCommand != null &&
                nextCommand.Data.EffectType != CommandProperty.EffectType.Escape &&
                nextCommand.AnimationData.MoveType == MoveType.NoMove &&
                nextCommand.AnimationData.HasAnimation &&
                nextCommand.AnimationData.Animation.name == command_.AnimationData.Animation.name);
    }

    internal IDisposable CheckDisposeLoopStream(IDisposable loopStream)
    {
        // A stream that must end is disposed here and replaced with null. Otherwise it is returned
        // so the caller can hand it to the next command as prevLoopStream.
        if (NeedLoopEnd() && loopStream != null)
        {
            loopStream.Dispose();
            return null;
        }

        return loopStream;
    }

    internal bool NeedWaitForStateEnd()
    {
        return command_.AnimationData.HasAnimation && NeedLoopEnd();
    }
}

/// <summary>
/// バトルキャラクターモデルのProtoTypeパターンの制御です。
/// </summary>
public class BattleModelController {
    public virtual IEnumerator ActOneCommand(BattleAvatarModel model, BattleCommandData command, List<BattleAvatar<BattleAvatarModel>> targets, int playNum, bool isLastCommand, IDisposable prevLoopStream, Action<IDisposable> loopStreamCallback)
    {
        // True only for the final play of the final command. This is the single point where
        // OnFinishAllCommandHit fires in the normal path.
        var isLastCommandPlay = isLastCommand && playNum == command.Data.PlayNum - 1;

        var actionStream = new BattleModelActionStream(model, command, playNum, prevLoopStream);
        if (targets.IsNullOrEmpty())
        {
            // Even with no targets, the loop decision still runs, so a chained loop is either
            // passed on or disposed instead of leaking.
            loopStreamCallback(actionStream.CheckDisposeLoopStream(prevLoopStream));

            if (isLastCommandPlay)
            {
                model.OnFinishAllCommandHit();
            }
            yield break;
        }

        model.MoveTo(targets, command);

        yield return new WaitForSeconds(command.AnimationData.WaitingTime2AnimationStart);

        using (actionStream.GetCreateActionEffectStream())
        {
            var loopStream = actionStream.GetLoopAnimationStream();

            if (command.AnimationData.HasAnimation)
            {
                model.CachedAnimator.speed = command.AnimationData.ActionMotionSpeed;
                if (!actionStream.ExistPrevStream)
                {
                    // The action state is restarted only for a fresh action. A continuing loop
                    // keeps the animation that is already running.
                    model.PlayAnimation(BattleModelAnimator.actionStateHash_, 0);
                }
            }

            if (actionStream.NeedWaitForBulletWatingTime())
            {
                yield return new WaitForSeconds(command.AnimationData.WaitingTime2GenerateBullet);
            }

            yield return model.WaitUntilGenerateAllBullets(command, targets);

            // The callback runs before the waits below, so the next command receives the loop
            // stream without waiting for this state to end.
            loopStreamCallback(actionStream.CheckDisposeLoopStream(loopStream));

            if (isLastCommandPlay)
            {
                // On the last play, finishing waits until every bullet effect is gone, so late
                // hits are not cut off.
                yield return new WaitWhile(() => model.HasBulletEffect);

                model.OnFinishAllCommandHit();
            }

            if (actionStream.NeedWaitForStateEnd())
            {
                // This waits only when the loop ends. A continuing loop stays in the action state
                // and would never leave it.
                yield return new WaitWhile(() => model.IsState(BattleModelAnimator.actionStateHash_));
            }
        }

        // The speed is reset after the using block has disposed the action-effect subscription.
        model.CachedAnimator.speed = 1;
    }

    public virtual IEnumerator WaitForMoveBack(BattleAvatarModel model, MoveType moveType, float time)
    {
        yield return model.WaitForMoveBack(moveType, time);
    }

	public virtual HashSet<BattleAvatar<BattleAvatarModel>> GetTargets(BattleAvatar<BattleAvatarModel> owner, CommandData data, List<BattleAvatar<BattleAvatarModel>> historyTargets)
	{
		// The HashSet drops duplicate targets returned by GetTargetFrom.
		return new HashSet<BattleAvatar<BattleAvatarModel>>(owner.GetTargetFrom(data, historyTargets));
	}
}

public class BattleModelControllerEscape : BattleModelController
{
    public override IEnumerator ActOneCommand(BattleAvatarModel model, BattleCommandData command, List<BattleAvatar<BattleAvatarModel>> targets, int playNum, bool isLastCommand, IDisposable prevLoopStream, Action<IDisposable> loopStreamCallback)
    {
        if (prevLoopStream != null)
        {
            // Escape never continues a loop, so any loop handed in is always disposed.
            prevLoopStream.Dispose();
        }

        // 逃走はエフェクトとかよくわからないのでベタで
        model.CachedAnimator.speed = command.AnimationData.ActionMotionSpeed;
        model.PlayAnimation(BattleModelAnimator.actionStateHash_, 0);
        // Skips one frame so the state check below runs after the animator has taken the play
        // request.
        yield return null;
        yield return new WaitWhile(() => model.IsState(BattleModelAnimator.actionStateHash_));
        model.CachedAnimator.speed = 1;

        if (isLastCommand && playNum == command.Data.PlayNum - 1)
        {
            model.OnFinishAllCommandHit();
        }

        // The hit targets the model's own owner at its current position.
        model.Owner.ExecuteHit(model.Owner, command, model.CurrentPosition);

        if (loopStreamCallback != null)
            loopStreamCallback(null);
    }
}
