/*
 * Self-typed contract for an avatar's battle model, so avatars, hit info and target sets all share
 * one model type. Initialize binds the model to its BattleAvatar. After that it plays actions,
 * counters, hits and animations, reports its positions, and emits a signal when the next action
 * may start.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UniRx;


public interface IBattleAvatarModel<T> where T : IBattleAvatarModel<T>
{
	void Initialize(BattleAvatar<T> owner);
	bool IsAnimating { get; }
	void Action(BattleCommandData command, bool isChase);
	void CounterAction(BattleCommandData command, HashSet<BattleAvatar<T>> replaceSingleTargets);
	GameObject AbnormalEffectHolder { get; }
	void HitAction(BattleHitInfo<T> hitInfo);
	void PlayReactionAnimation(ReactionType type);
	void PlayEntryAnimation();
	Vector3 FrontPosition { get; }
	Vector3 CurrentPosition { get; }
	Vector3 BasePosition { get; }
	BattleAvatar<T> Owner { get; }
	BattleModelTransform Transform { get; }
	bool IsDeadEndState();
	void GenerateMultiHitEffect(System.Action onExecuteHit);
	IObservable<Unit> OnAllowNextActionAsObservable();
	Vector2 GetHitPosRandomOffset(float rate);
}
