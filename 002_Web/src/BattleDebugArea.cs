/*
 * Builds a debug panel under the InputFields child with a map image info toggle and sliders for
 * field of view, rotation, vertical position and zoom. Each frame it reads half the camera FOV.
 * When that value changes, it updates the rotation and position slider limits. VALUE is a
 * conditional stub, and its calls are removed unless TL_DEBUG is defined.
 */
using System.Diagnostics;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// バトル中に動作確認用のパラメータを表示する
/// 'TL_DEBUG'が定義されている時のみ有効になる。
/// </summary>
public class BattleDebugArea : SingletonBehaviour<BattleDebugArea>
{
    #region メンバ

    private View view_ = null;

    public enum Option
    {
        EnableBeforeBackground,
        EnableBattleMapImageInfo,
        Fov,
        Rotate,
        PosY,
        Zoom,
    }

    #endregion メンバ

    #region データクラス定義

    /// <summary>
    /// 見せ方のビュー
    /// </summary>
    class View : DebugScrollViewBase<Option>
    {
    }

    #endregion データクラス定義

    private void Start()
    {
        view_ = DebugScrollViewBase<Option>.Create<View>(transform.Find("InputFields"));

        // 背景表示
        view_.ADD(Option.EnableBattleMapImageInfo, "EnableMapImageInfo", null, seed: false);

        // マップ画面の写し方を変えるUI
        view_.ADD_SLIDER(Option.Fov, "FOV", 20, 90, s => { }, BattleMapImage.GET_MAP_CAMERA_FOV);
        var rotateSlider = view_.ADD_SLIDER(Option.Rotate, "回転", 0, 80, s => { }, BattleMapImage.GET_MAP_IMAGE_ANGLE);
        var posSlider = view_.ADD_SLIDER(Option.PosY, "y位置", 0f, 100f, s => { }, BattleMapImage.GET_MAP_POS_Y);
        // DistinctUntilChanged limits slider range updates to frames where the half-FOV actually
        // changed.
        this.UpdateAsObservable().Select(_ => BattleMapImage.GET_MAP_CAMERA_FOV() / 2).DistinctUntilChanged()
            .Subscribe(angle =>
            {
                rotateSlider.MinValue = 0f;
                // The rotation range is 90 minus the half-angle minus 2. For example, a FOV of 60
                // gives a half-angle of 30 and a maximum of 90 - 30 - 2 = 58. Mathf.Max keeps the
                // result from dropping below 0.
                rotateSlider.MaxValue = Mathf.Max(0, 90 - angle - 2);

                posSlider.MinValue = 0f;
                posSlider.MaxValue = BattleMapImage.GET_MAP_POS_Y_LIMIT();
            });

        // 拡大率もスライダで表示
        view_.ADD_SLIDER(Option.Zoom, "ズーム", 15f, 18f, s => { });
    }

    #region ダミーメソッド

    // TL_DEBUGが定義されていない場合は呼び出しごと除外される

    [Conditional("TL_DEBUG")]
    public static void VALUE(Option key, ref bool ret) { }

    #endregion ダミーメソッド
}
