/*
 * Resolves the animation clip, movement and enemy reaction for one command from its master data,
 * falling back to a basic command's values where the master asks for it. The constructor loads the
 * clip first and reads its callback times. It then derives move type, move time and reaction, so
 * the waiting-time properties can be computed from stored values. Load returns null only when no
 * move motion table is given.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// コマンドのアニメーションデータ
/// </summary>
public class CommandAnimationData
{
  /// <summary>
  /// 読み込み
  /// </summary>
  /// <param name="master"> マスターデータ </param>
  /// <param name="basic"> 基本コマンド </param>
  /// <param name="moveList"> 移動モーションデータのリスト </param>
  private CommandAnimationData(CommandMasterData master, CommandAnimationData basic, Dictionary<MoveType, MoveMotionMasterData> moveList)
  {
    master_ = master;
    this.LoadAnimation(master_, basic);
    
    // BasicMove means inherit from the basic command; this dereferences basic, so a master with
    // BasicMove needs a basic command.
    MoveType = master.MoveType == MoveType.BasicMove ? basic.MoveType : master_.MoveType;
    // Looks up the table time for the resolved type and scales it by MoveTimeCoef; a type missing
    // from the table gives 0. Example: moveTime_ 0.5 with a coefficient of 2 gives 1.0.
    MoveTime = (moveList.ContainsKey(MoveType) ? moveList[MoveType].moveTime_ : 0) * master_.MoveTimeCoef;

    EnemyReactionType = master_.EnemyReactionType == ReactionType.BasicReaction ?
    basic.EnemyReactionType : master_.EnemyReactionType;
  }

  /// <summary>攻撃名称を表示するか</summary>
  public bool HasCommandName { get { return master_.HasCommandName; } }
  /// <summary>カットインを表示するか</summary>
  public bool HasCutin { get { return master_.HasCutin; } }
  /// <summary> モーションの再生に必要なアニメーション </summary>
  public AnimationClip Animation { get; private set; }
  /// <summary>モーションの再生に必要なアニメーションがあるならtrue</summary>
  public bool HasAnimation { get { return Animation != null; } }
  /// <summary>アクション開始のディレイ</summary>
  public float ActionStartDelay { get { return master_.ActionStartDelay; } }
  /// <summary>アクションのモーションスピード</summary>
  public float ActionMotionSpeed { get { return master_.ActionMotionSpeed; } }
  /// <summary>敵が攻撃を受けた時の反応モーション</summary>
  public ReactionType EnemyReactionType { get; private set; }
  /// <summary>アニメーション停止時間[0-1]</summary>
  public float NormalizedLoopStartTime { get; private set; }
  /// <summary> 弾を発生させるタイミング[0-1] </summary>
  public float NormalizedGenerateBulletTime { get; private set; }
  /// <summary>アニメーションの移動タイプ</summary>
  public MoveType MoveType { get; private set; }
  /// <summary>アニメーションの移動時間</summary>
  public float MoveTime { get; private set; }

  /// <summary>モーションアニメーションが再生されるまでの時間</summary>
  public float WaitingTime2AnimationStart
  {
    // Start delay plus movement time, clamped at 0. Example: a delay of -0.3 with a move time of
    // 0.2 gives 0.
    get { return Mathf.Max(0, ActionStartDelay + MoveTime); }
  }

  /// <summary> モーションアニメーションが再生されてから、弾が生成されるまでの時間 </summary>
  public float WaitingTime2GenerateBullet
  {
    get
    {
      // Uses UnityEngine.Object's bool conversion, which is false for a null or destroyed clip.
      if (Animation == false) { return 0.0f; }
      // The normalized bullet time times the clip length gives seconds at normal speed, and
      // dividing by ActionMotionSpeed adjusts for playback speed. Example: 0.4 × 2.0 s = 0.8 s,
      // which becomes 0.4 s at speed 2.
      return Mathf.Max(0, NormalizedGenerateBulletTime * Animation.length) / ActionMotionSpeed;
    }
  }

  private void LoadAnimation(CommandMasterData master, CommandAnimationData basicCommand)
  {
    // Priority order: the command's own animation name first, then the basic command's clip only
    // if OverlayDefaultEffect is set, otherwise no clip.
    if (master.AnimationName.IsNullOrEmpty() == false)
    {
      Animation = LoadAnimation(master.AnimationName);
    }
    else if (basicCommand != null && master.OverlayDefaultEffect)
    {
      // 未指定の場合は基本通常系のモーションを使用
      Animation = basicCommand.Animation;
    }
    else
    {
      Animation = null;
    }
    SetRuntimeCallbackTime(Animation);
  }

  private void SetRuntimeCallbackTime(AnimationClip clip)
  {
    // With no clip, both normalized callback times keep their default of 0.
    if(clip != null)
    {
      NormalizedLoopStartTime = clip.GetCallbackNormalizedTime("CallbackLoopStart");
      NormalizedGenerateBulletTime = clip.GetCallbackNormalizedTime("CallbackGenerateBulletEffect");
    }
  }

  /// <summary>
  /// コマンドのモーションに使用するアニメーションを読み込み
  /// </summary>
  /// <returns>指定したアニメーション</returns>
  public static AnimationClip LoadAnimation(string animationName)
  {
    // A name that fails IsValidId loads nothing and yields null.
    return UniqueMasterData.IsValidId(animationName)
    ? ResourceLoader.Load<AnimationClip>(animationName, ResourceLoader.DataFolder.Motion)
    : null;
  }

  /// <summary>
  /// 読み込み
  /// </summary>
  /// <param name="master"> マスターデータ </param>
  /// <param name="basic">基本通常アニメーション</param>
  public static CommandAnimationData Load(CommandMasterData master, CommandAnimationData basic, Dictionary<MoveType, MoveMotionMasterData> moveList)
  {
    if(moveList == null) { return null; }
    return new CommandAnimationData(master, basic, moveList);
  }

  CommandMasterData master_;

}
