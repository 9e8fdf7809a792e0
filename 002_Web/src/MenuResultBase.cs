/*
 * Base class for result panels. It keeps a next-step flag that the owner reads and resets, and an
 * active flag that SetActive changes together with the in/out animation. A subclass must assign
 * Animator in its constructor, because SetActive calls In or Out on it.
 */
using UnityEngine;

/// <summary>
/// 報酬画面基底クラス.
/// </summary>
public abstract class MenuResultBase
{
//----------------------------------------
// メンバ

  /// <summary>次の処理へ行くかのフラグ.</summary>
  private bool isToNext_ = false;
  /// <summary>アクティブか.</summary>
  private bool isActive_ = false;

//----------------------------------------
// パブリック

  /// <summary>次の処理へ行くかのフラグ.</summary>
  public bool IsToNext
  {
    get { return isToNext_; }
    set { isToNext_ = value; }
  }

  /// <summary>アクティブか.</summary>
  public bool IsActive
  { get { return isActive_; } }
  /// <summary>イン・アウトアニメーション.</summary>
  public MenuInOutAnimator Animator { get; protected set; }

//----------------------------------------
// メソッド

  /// <summary>
  /// アクティブの設定.
  /// </summary>
  /// <param name="isActive">trueでアクティブ化.</param>
  public void SetActive(bool isActive)
  {
    if ( true == isActive ) {
      Animator.In();
    } else {
      Animator.Out();
    }
    isActive_ = isActive;
  }

}
