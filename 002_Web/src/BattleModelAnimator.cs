/*
 * Drives a battle model's Animator side: it keeps static tables that map reaction and move types
 * to animator state hashes, and it turns two callback methods into observable streams.
 * CallbackGenerateActionEffect pushes onto one subject and CallbackLoopEnd pushes onto another.
 * Other code subscribes through the exposed observables and reacts to those pulses.
 */
using UnityEngine;
using UniRx;
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// バトル用3Dモデルのアニメーター拡張を有効にするクラス
/// 親オブジェクトにこいつとAnimatorコンポーネントは必ずくっつける
/// </summary>
public class BattleModelAnimator : MonoBehaviour
{
    /// <summary>
    /// Each of these four strings equals the name of one public callback method declared below.
    /// </summary>
    public const string LoopStartFlagName = "CallbackLoopStart";
    public const string LoopEndFlgName = "CallbackLoopEnd";
    public const string GenerateBulletName = "CallbackGenerateBulletEffect";
    public const string GenerateActionName = "CallbackGenerateActionEffect";
    /// <summary>
    /// Built once per type load. Only reaction types accepted by HasAnimationState get an entry,
    /// and each key maps to the animator hash of a state name formed from "Reaction" and the type.
    /// </summary>
    private static readonly Dictionary<ReactionType, int> reactionStateNames_ = EnumEx.GetValues<ReactionType>().Where(ReactionTypeEx.HasAnimationState).
        ToDictionary(k => k, k => Animator.StringToHash(StringExtensions.Formats("Reaction{0}", k)));

    /// <summary>
    /// NoMove is left out, so it has no move state. Every other move type maps to the hash of a
    /// name formed from "Move" and the type.
    /// </summary>
    private static readonly Dictionary<MoveType, int> moveStateNames_ = EnumEx.GetValues<MoveType>().Where(x => x != MoveType.NoMove).
                                                                              ToDictionary(k => k, k => Animator.StringToHash(StringExtensions.Formats("Move{0}", k)));

    public const string actionStateName_ = "Action0";
    public const int actionStateHash_ = -889783331;

    public const int entryStateHash_ = 824061019;
    public const int deadEndStateHash_ = -1487085625;
    public const int escapeEndStateHash_ = -1893865390;

    /// <summary>
    /// Each call to CallbackGenerateActionEffect emits one Unit here. AsObservable below lets
    /// subscribers listen without being able to push values.
    /// </summary>
    private Subject<Unit> generateActionEffectRequest_ = new Subject<Unit>();
    private Subject<Unit> loopRequest_ = new Subject<Unit>();

    /// <summary>
    /// Returns false and leaves ret at 0 for reaction types that HasAnimationState filtered out.
    /// </summary>
    public static bool TryGetReactionStateHash(ReactionType reactionType, out int ret)
    {
        return reactionStateNames_.TryGetValue(reactionType, out ret);
    }

    /// <summary>
    /// Returns false for MoveType.NoMove, because it was excluded from the table.
    /// </summary>
    public static bool TryGetMoveStateHash(MoveType moveType, out int ret)
    {
        return moveStateNames_.TryGetValue(moveType, out ret);
    }

    // Methodが実在するか確認する
    private void MethodNameCheck(Action method, string name) { }

    private void Awake()
    {
        MethodNameCheck(CallbackLoopStart, LoopStartFlagName);
        MethodNameCheck(CallbackLoopEnd, LoopEndFlgName);
        MethodNameCheck(CallbackGenerateBulletEffect, GenerateBulletName);
        MethodNameCheck(CallbackGenerateActionEffect, GenerateActionName);
    }

    public void CallbackGenerateBulletEffect()
    {
    }

    public System.IObservable<Unit> GenerateActionEffectRequestObservable { get { return generateActionEffectRequest_.AsObservable(); } }

    public void CallbackGenerateActionEffect()
    {
        generateActionEffectRequest_.OnNext(Unit.Default);
    }

    /// <summary>
    /// loopSetが1で複数回攻撃している場合に、2回目以降の攻撃が来た際に通知される
    /// </summary>
    public System.IObservable<Unit> LoopRequestAsObservable()
    {
        return loopRequest_.AsObservable();
    }

    /// <summary>
    /// Each call emits one Unit to every current LoopRequestAsObservable subscriber. With no
    /// subscribers the pulse is simply lost.
    /// </summary>
    public void CallbackLoopEnd()
    {
        loopRequest_.OnNext(Unit.Default);
    }

    public void CallbackLoopStart() { }
}
