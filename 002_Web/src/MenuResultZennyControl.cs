/*
 * Counts the zenny text up from 0 to the reward total over moveTimeLimit_, one second, by linear
 * interpolation on each Update call. A looping rise sound plays while the count runs, but only for
 * a positive total. ProcSkip jumps straight to the total. Both paths stop the sound once the stage
 * is complete.
 */
using System;
using UnityEngine;
using TMPro;

public class MenuResultZennyControl
{
  // メンバ.
  private MenuResultData resultData_ = null;
  private TextMeshProUGUI zennyText_ = null;
  private AudioSource loopSe_ = null;
  /// <summary>加算された時間.</summary>
  private float moveTime_ = 0f;
  /// <summary>加算できる時間.</summary>
  private const float moveTimeLimit_ = 1f;

  /// <summary>終了判断用.</summary>
  private bool isComplete_ = false;

  /// <summary>
  /// コンストラクタ.
  /// </summary>
  /// <param name="root">UIルート.</param>
  /// <param name="resultData">結果演出用データ.</param>
  public MenuResultZennyControl(Transform root, MenuResultData resultData)
  {
    resultData_ = resultData;

    // ゼニーテキスト.
    Transform count = root.Find("ZennyCount");
    zennyText_ = count.GetComponent<TextMeshProUGUI>();
    zennyText_.text = 0.ToString();

    loopSe_ = null;
  }

  /// <summary>
  /// 終了判定の取得.
  /// </summary>
  /// <returns>演出が終わった場合はtrueを返す.</returns>
  public bool IsComplete
  { get { return isComplete_; } }

  /// <summary>
  /// 更新.
  /// </summary>
  public void Update()
  {
    if ( false == isComplete_ ) {

      // With a total of zero no sound is started, and the count still runs for the full second.
      if ( null == loopSe_ && 0 < resultData_.Zenny ) {
        loopSe_ = AudioManager.PlayLoopSe( Se.SRise );
      }

      // ゲージを更新.
      float progress = moveTime_ / moveTimeLimit_;
      // For example, with a Zenny of 500 at moveTime_ 0.25, progress is 0.25 and the text shows
      // 125.
      float num = Mathf.Lerp( 0, (float)resultData_.Zenny, progress );
      SetNowZenny( (int)num );
      moveTime_ = Math.Min( moveTime_ + Time.deltaTime, moveTimeLimit_ );  // 決められた値以上に加算されないよう、守る.

      // progress comes from moveTime_ before this frame's increment. The frame that shows the full
      // total is therefore the one that marks the stage complete.
      isComplete_ = ( progress >= 1f );
    }

    if ( true == isComplete_ ) {
      StopLoopSE();
    }
  }

  /// <summary>
  /// 現在値のゼニーを表示.
  /// </summary>
  /// <param name="zenny">現在のゼニー.</param>
  private void SetNowZenny( int zenny )
  {
    zennyText_.text = zenny.ToString();
  }

  /// <summary>
  /// スキップ処理.
  /// </summary>
  public void ProcSkip()
  {
    if ( true == IsComplete ) {
      return;
    }

    isComplete_ = true;
    // Skipping writes the exact total, so the display never stays at a truncated interpolated
    // value.
    SetNowZenny( resultData_.Zenny );
    
    StopLoopSE();
  }

  private void StopLoopSE()
  {
    if ( null != loopSe_ ) {
      AudioManager.StopLoopSe( loopSe_ );
      loopSe_ = null;
    }
  }
}
