/*
 * Reward panel that runs the experience, zenny and item stages one after another. The constructor
 * instantiates the prefab and builds the three stage controls over the same result data. It also
 * fills in distance, calories and the reward title, adds a transparent full-screen tap panel, and
 * creates a separate object that hosts the level-up and new-character presenters. While the panel
 * is active, Update runs the current stage through updateAction_ and sends any key or tap press to
 * TapCallback. TapCallback skips the stages and sets IsToNext only when a press arrives after all
 * stages had already finished.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using starling;

/// <summary>
/// 報酬画面共通パーツ.
/// </summary>
public class MenuResultReward : MenuResultBase
{
  // メンバ.
  /// <summary>更新実体アクション.</summary>
  private Action updateAction_;
  /// <summary>報酬情報.</summary>
  private MenuQuestResultData resultData_ = null;
  /// <summary>タップ受付用パネル.</summary>
  private MenuPanelObject panel_ = null;

  // 各UIパーツ.
  /// <summary>経験値.</summary>
  private MenuResultExpControl expCtrl_ = null;
  /// <summary>ゼニー.</summary>
  private MenuResultZennyControl zennyCtrl_ = null;
  /// <summary>報酬(宝箱).</summary>
  private MenuResultItemControl itemCtrl_ = null;

  // 装備変更.
  private ResultGetCharaChangeItem changeItem_ = null;

  /// <summary>ゲットキャラクター演出.</summary>
  private GetNewCharacter getNewCharacter_ = null;

  /// <summary>バディLvUP演出.</summary>
  private YaorozuLvUp yaorozuLvup_ = null;

  // キャッシュオブジェクト.
  private CachedGameObject cacheObj_ = new CachedGameObject("UI/Result/ResultExpZennyRemuneration");

  /// <summary>
  /// コンストラクタ.
  /// </summary>
  /// <param name="parent">親オブジェクト.</param>
  /// <param name="resultData">報酬情報.</param>
  public MenuResultReward(Transform parent, MenuQuestResultData resultData)
	{
    GameObject go = MenuInstantiateObject.Instantiate(parent, cacheObj_.I, "ResultExpZennyRemuneration");
    Animator = new MenuInOutAnimator(go.GetComponent<Animator>());
    IsToNext = false;

    resultData_ = resultData;
    PlayerData playerData = Singleton<LoadUserData>.Instance.Data.Player;

    changeItem_ = new ResultGetCharaChangeItem();
    changeItem_.Initialize();

    Transform trans = go.transform;
    expCtrl_ = new MenuResultExpControl(trans.Find("FrameExp"), resultData_);
    zennyCtrl_ = new MenuResultZennyControl(trans.Find("FrameZenny"), resultData_);
    // The same ResultGetCharaChangeItem is shared with the item control and destroyed by
    // TapCallback when the panel finishes.
    itemCtrl_ = new MenuResultItemControl(trans.Find("FrameRemuneration"), resultData_, changeItem_);

    // 走行距離と消費カロリー.
    Transform frameRemuneration = trans.Find("FrameRemuneration");

    TextMeshProUGUI textDistance = frameRemuneration.Find( "MovingDistance/Count" ).GetComponent<TextMeshProUGUI>();
    // "#,0" groups thousands after truncating to int: a distance of 12345.6 shows as "12,345".
    textDistance.text = string.Format( "{0:#,0}", (int)resultData_.moveDistance_ );

    TextMeshProUGUI textCalories = frameRemuneration.Find( "Calories/Count" ).GetComponent<TextMeshProUGUI>();
    // Calories are derived from the same distance and truncated toward zero, with no grouping.
    textCalories.text = string.Format( "{0}", (int)PlayerStatisticsData.CalcBurnedCaloriesByDistance( resultData_.moveDistance_ ) );

    // タイトルテキストを設定してあげる.
    TextMeshProUGUI titleText = frameRemuneration.Find( "Title" ).GetComponent<TextMeshProUGUI>();
    titleText.text = ( resultData_.clearState_ == MenuQuestResultData.ClearState.FirstTime ) ? MixedTextMasterData.GetValue( "MenuQuestClearRewardFirstTime" ) : MixedTextMasterData.GetValue( "MenuQuestClearReward" );

    // The stage chain starts with experience. Each stage's update swaps updateAction_ to the next
    // one when it completes.
    updateAction_ = UpdateExp;

    // The panel is screen-sized with zero alpha, so it is invisible. Making it the last sibling
    // places it above the other parts of the prefab.
    panel_ = new MenuPanelObject(go.transform, "TapPanel", new Vector3(0, 0, 0), new Vector2(Screen.width, Screen.height), new Color(1, 1, 1, 0));
    panel_.Object.transform.SetAsLastSibling();

    // This host object is parented to the given parent rather than to this panel's object, with
    // local values kept as given.
    GameObject getChara = new GameObject("GetNewCharacter");
    getChara.transform.SetParent(parent, false);
    yaorozuLvup_ = getChara.AddComponent<YaorozuLvUp>();
    getNewCharacter_ = getChara.AddComponent<GetNewCharacter>();

    itemCtrl_.SetGetNewCharacter(getNewCharacter_);
    expCtrl_.SetYaorozuLvUp(yaorozuLvup_);
  }

  /// <summary>
  /// 更新.
  /// </summary>
  public void Update()
  {
    // Nothing runs, and no input is read, until SetActive(true) has been called.
    if ( true != IsActive ) {
      return;
    }

    updateAction_();

    // キー入力を取得.
    if ( Input.anyKeyDown ) {
      // Input.anyKeyDown also becomes true for mouse buttons, so a tap anywhere reaches
      // TapCallback.
      TapCallback();
    }
  }

  /// <summary>
  /// 経験値ゲージの更新.
  /// </summary>
  private void UpdateExp()
  {
    expCtrl_.Update();
    // 終わったらゼニーゲージの更新に移動.
    if ( true == expCtrl_.IsComplete ) {
      updateAction_ = UpdateZenny;
    }
  }

  /// <summary>
  /// ゼニーゲージの更新.
  /// </summary>
  private void UpdateZenny()
  {
    zennyCtrl_.Update();
    // 終わったら開封演出.
    if ( true == zennyCtrl_.IsComplete ) {
      updateAction_ = UpdateItem;
    }
  }

  /// <summary>
  /// アイテムゲージの更新.
  /// </summary>
  private void UpdateItem()
  {
    itemCtrl_.Update();
  }

  /// <summary>
  /// タップ時の処理.
  /// </summary>
  private void TapCallback()
  {
    // 演出中かどうかを判定.
    bool isNowProduction = false;

    // Records whether any stage was still running before the skips. A tap that finishes everything
    // therefore does not also advance, and a further tap is needed.
    if ( false == expCtrl_.IsComplete ) { isNowProduction = true; }
    if ( false == zennyCtrl_.IsComplete ) { isNowProduction = true; }
    if ( false == itemCtrl_.IsComplete ) { isNowProduction = true; }

    // 一つでも演出があるなら、それぞれスキップ処理を呼ぶ.
    if ( false == expCtrl_.ProcSkip() ) { return; }
    // The zenny skip always finishes that stage, so its result is not checked.
    zennyCtrl_.ProcSkip();
    // A false result means the item stage stopped at a new character or its coroutine has not
    // finished, so the tap ends here.
    if ( false == itemCtrl_.ProcSkip() ) { return; }

    // まだ演出中なら次へ進まない.
    if ( true == isNowProduction ) {
      return;
    }

    // The change-item objects are removed before IsToNext tells the owner that the panel is done.
    changeItem_.DestroyObject();

    // 演出終了.
    IsToNext = true;
  }
}
