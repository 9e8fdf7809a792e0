/*
 * Controls the battle footer's escape button, pause-menu button and auto-mode toggle, each found
 * by child name under this transform through cached finders. Awake disables all three. Start waits
 * for battle game data and, unless this is a tutorial, re-enables them and wires the per-frame
 * streams. In those streams, a mouse press outside the auto toggle's rect turns auto mode off, and
 * the ruler's IsEscapable and IsPausable drive the buttons' interactable flags. Clicks open the
 * escape or pause dialog through BattleDialogManager, after a filter on the current ruler.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using System.Collections;
using System;

/// <summary>
/// 戦闘用の侃性ボタンの管理をするクラス
/// </summary>
public class BattleFotter : MonoBehaviour
{
    #region private(cache)
    private CachedComponentFinder<Button> cachedEscapeButton_ = new CachedComponentFinder<Button>("Btn_Escape");
    private CachedComponentFinder<Button> cachedPauseButton_ = new CachedComponentFinder<Button>("Btn_Menu");
    private CachedComponentFinder<Toggle> cachedAutoModeToggle_ = new CachedComponentFinder<Toggle>("TglAuto");
    /// <summary>
    /// These two finders get an empty name and are resolved by the properties below against the
    /// auto toggle's transform, not against this transform.
    /// </summary>
    private CachedComponentFinder<RectTransform> cachedAutoModeRect_ = new CachedComponentFinder<RectTransform>(string.Empty);
    private CachedComponentFinder<ToggleEventComponent> cachedAutoModeToggleEvent_ = new CachedComponentFinder<ToggleEventComponent>(string.Empty);
    #endregion

    #region private(property)
    /// <summary>
    /// BattleEscapeButtonのBUttonスクリ
    /// </summary>
    private Button EscapeButton { get { return cachedEscapeButton_.GetComponent(transform); } }
    /// <summary>
    /// 戦闘時に出てくるメニュを開くボタンを取得する
    /// </summary>
    private Button PauseButton { get { return cachedPauseButton_.GetComponent(transform); } }
    /// <summary>
    /// オート戦闘をONにするボタン
    /// </summary>
    private Toggle AutoModeToggle { get { return cachedAutoModeToggle_.GetComponent(transform); } }
    /// <summary>
    /// オートモードの位置
    /// </summary>
    private RectTransform AutoModeRect { get { return cachedAutoModeRect_.GetComponent(AutoModeToggle.transform); } }
    /// <summary>
    /// オートモードのイベントトッグル
    /// </summary>
    private ToggleEventComponent AutoModeToggleEvent { get { return cachedAutoModeToggleEvent_.GetComponent(AutoModeToggle.transform); } }
    #endregion

    #region 公開プロパティ
    /// <summary>
    /// オートが有効であるか
    /// </summary>
    public bool IsAutoMode { get { return AutoModeToggle.isOn; } private set { AutoModeToggle.isOn = value; } }
    #endregion

    void Awake()
    {
        SetButtonEnable(false);
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    IEnumerator Start()
    {
        // IsCallSe is cleared while IsAutoMode is forced to false here, then set back to true so
        // later user changes run with it on.
        AutoModeToggleEvent.IsCallSe = false;
        IsAutoMode = false;
        AutoModeToggleEvent.IsCallSe = true;
        // 戦闘攻勢のセットアップが終わるまで待つ。
        yield return new WaitUntil(() => Battle.GetGameData() != null);

        // チュートリアルの時はボタンを有効化しない
        if (Battle.GetGameData().IsTutorial) { yield break; }

        // Reached only outside tutorials. In a tutorial the buttons stay disabled as Awake left
        // them, and none of the streams below are subscribed.
        SetButtonEnable(true);

        // オートモードの状態変更処理
        this.UpdateAsObservable()
            .Where(_ => Input.GetMouseButtonDown(0) && !RectTransformUtility.RectangleContainsScreenPoint(AutoModeRect, Input.mousePosition, SingletonBehaviour<Battle>.Instance.MenuCamera))
            .Subscribe(_ => IsAutoMode = false);

        // Every frame that has a ruler copies IsEscapable and IsPausable into interactable, so the
        // buttons track the ruler without needing events.
        this.UpdateAsObservable().Select(_ => Battle.GetRuler())
        .Where(ruler => ruler != null)
        .Subscribe(ruler => {
            EscapeButton.interactable = ruler.IsEscapable;
            PauseButton.interactable = ruler.IsPausable;
        });

        EscapeButton.OnClickAsObservable().Where(_ => NullEx.N(Battle.GetRuler(), g => g.Available))
            .Subscribe(_ => { BattleDialogManager.OpenEscapeDialogOrSkip(); });

        // UnscaledTime keeps the pause button's animator running even when Time.timeScale is set
        // to 0.
        PauseButton.animator.updateMode = AnimatorUpdateMode.UnscaledTime;
        PauseButton.OnClickAsObservable().Where(_ => NullEx.N(Battle.GetRuler(), g => g.Available))
            .Subscribe(_ => { BattleDialogManager.OpenPauseDialogOrSkip(); });
    }

    /// <summary>
    /// ボタンの有効状態の変更
    /// </summary>
    /// <param name="enable">有効、無効</param>
    void SetButtonEnable(bool enable)
    {
        // Sets the components' enabled flag, which is separate from the interactable flag that
        // Start updates every frame.
        EscapeButton.enabled = enable;
        PauseButton.enabled = enable;
        AutoModeToggle.enabled = enable;
    }
}
