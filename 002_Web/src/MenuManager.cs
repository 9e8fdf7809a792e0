/*
 * Runs the menu's screen flow as a single component. Start chooses the first screen, replacing it
 * and a payload with the values from a carried-over parameter object when one exists, and then
 * builds that screen and fades it in. LoadStart starts the target screen's data load and queues
 * the target. Update then runs the SwitchScene coroutine, which covers the screen, fades the old
 * screen out and waits while IsOperate is Running. On Error it fades the old screen back in;
 * otherwise it saves local data, tears down the old screen and caches, builds the new screen and
 * fades it in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class MenuManager : SingletonBehaviour<MenuManager>
{
  //------------------------------------------------------------------------------------------//
  public enum Scene
  {
    /// <summary>
    /// None marks an empty nextSceneId_; MakeScene has no case for it and falls to the assert.
    /// </summary>
    None = 0,

    Home,                 // ホーム
    Yaorozu,              // ヤオロズボックス
    Item,                 // アイテムボックス
    Gacha,                // ガチャ
    Friend,               // フレンド
    Shop,                 // ショップ
    Option,               // オプション
    Preparation,          // 支度
    QuestResult,          // 遠征結果
    Sally,                // 遠征
    Inbox,                // 受信ボックス
    Challenge,            // 挑戦
    Notice,               // お知らせ
    EventSelect,          // イベント選択
    MultiPlay,            // マルチプレイ
    SingleQuestSelect,    // シングル用クエスト選択
    MultiQuestSelect,     // マルチ用クエスト選択
    FreeMapSelect,        // 自由探索マップ選択
    PictureBook,          // ピクチャブック
    Introduction,         // 紹介文

    GotoTitle             // タイトルへ戻る
  }

  /// <summary>
  /// SwitchScene waits while this is Running and cancels the switch on Error; LoadStartBefore
  /// resets it to None before each load.
  /// </summary>
  public enum Operate
  {
    None,
    Running,
    Error,
  }



  /// <summary>
  /// The first screen, set in the inspector; Start replaces it when a carried-over parameter object
  /// exists.
  /// </summary>
  [SerializeField]
  private Scene sceneId_ = Scene.Home;

  /// <summary>
  /// The pending target read by Update; None means nothing is queued, and only one request can be
  /// queued at a time.
  /// </summary>
  private Scene nextSceneId_;

  /// <summary>
  /// Set to the outgoing screen just before each successful switch; it keeps its default None until
  /// the first switch.
  /// </summary>
  private Scene prevSceneId_;

  private Operate operateId_ = Operate.None;

  public Scene CurrentScene { get { return sceneId_; } }

  public Scene PrevScene { get { return prevSceneId_; } }

  /// <summary>
  /// Writable from outside; its value drives SwitchScene's wait and its abort path.
  /// </summary>
  public Operate IsOperate { get { return operateId_; } set { operateId_ = value; } }

  private MenuSceneBase sceneBase_;

  /// <summary>
  /// True from the start of SwitchScene until it finishes or aborts; it stops Update from starting
  /// another switch and LoadStartImpl from queuing one.
  /// </summary>
  private bool isSwitching_;

  /// <summary>
  /// シーンに渡すオブジェクト
  /// </summary>
  public object DeliverObject { get; set; }

  /// <summary>
  /// Stays null when no HeaderFooterPref sibling exists; Update and the back-button helpers use it
  /// without a check, so they need that sibling.
  /// </summary>
  public MenuHeaderFooter HeaderFooter { get; private set; }

  private MenuYaorozuDetailObject yaorozuDetail_;

  private MenuResidentData residentData_;

  private MenuSettingData settingData_;

  /// <summary>
  /// Holds the last detail built by CreateYaorozuDetail; CreateAssistDetail clears it, but
  /// DestroyYaorozuDetail does not.
  /// </summary>
  public MenuYaorozuDetail YaorozuDetail { get; private set; }

  public MenuSettingData SettingData { get { return settingData_; } }

  //------------------------------------------------------------------------------------------//
  private void Start()
  {
    yaorozuDetail_ = new MenuYaorozuDetailObject(transform);
    YaorozuDetail = null;

    // ヘッダー・フッター
    Transform hf = transform.parent.Find("HeaderFooterPref");
    // The lookup goes through the parent, so the header and footer must be a sibling of this
    // object.
    if (hf != null)
    {
      HeaderFooter = hf.GetComponent<MenuHeaderFooter>();
      HeaderFooter.SetCurrentScene(sceneId_);
    }

    bool isValidDeliver = SingletonBehaviour<MenuSceneDeliverParam>.IsValid;
    // This needs both the named object and a live singleton; the parameter object is destroyed
    // after reading, so its values apply once.
    if (GameObject.Find("DontDestroyMenuDeliverParam") != null && isValidDeliver)
    { // "DontDestroyMenuDeliverParam"があれば何か渡してきてる

      // シーンを変更
      sceneId_ = SingletonBehaviour<MenuSceneDeliverParam>.Instance.SceneId;
      // 画面へ渡す
      DeliverObject = SingletonBehaviour<MenuSceneDeliverParam>.Instance.DeliverObject;
      // 破棄する
      MenuSceneDeliverParam.Destroy();
    }

    // シーンベース生成
    if (sceneBase_ == null)
    {
      // The first screen is built directly, not through SwitchScene, so no cover, load wait, save
      // or teardown runs for it.
      sceneBase_ = MakeScene(sceneId_);
      StartCoroutine(sceneBase_.FadeIn());
    }

    if (SingletonBehaviour<FadeManager>.IsValid && SingletonBehaviour<FadeManager>.Instance.gameObject.activeSelf)
    {
      // 予約
      float duration = isValidDeliver && SingletonBehaviour<FadeManager>.Instance.LastRequestType != FadeManager.FadeType.FADE_OUT ? 0.5f : 0.25f;
      SingletonBehaviour<FadeManager>.Instance.FadeInRequest(duration);

      NetworkIndicator.SetActive(false);
    }

    residentData_ = gameObject.AddComponent<MenuResidentData>();

    settingData_ = ResourceLoader.Load<MenuSettingData>("Menu/Scriptable/MenuSettingData", ResourceLoader.DataFolder.Root);
  }

  //------------------------------------------------------------------------------------------//
  private void Update()
  {
    // During a switch the footer log refresh below is skipped as well.
    if (isSwitching_)
    { // シーン遷移中
      return;
    }

    // 次の遷移先が指定されていれば変更
    if (nextSceneId_ != Scene.None)
    {
      // StartCoroutine runs SwitchScene up to its first yield at once, so isSwitching_ is already
      // true when this call returns and no second switch can start.
      Scene tmp = nextSceneId_;
      nextSceneId_ = Scene.None;

      StartCoroutine(SwitchScene(tmp));
    }

    // マップで歩いた距離
    HeaderFooter.Footer.SetTodaysLogs( Singleton<MenuLocalDataUtility>.Instance.GetTodaysMoveDistance());
    HeaderFooter.Footer.ShowTodaysLogs( Singleton<MenuLocalDataUtility>.Instance.IsShowLogsTodaysCalory());

  }

  //------------------------------------------------------------------------------------------//
  private MenuSceneBase MakeScene(Scene sceneId)
  {
    MenuSceneBase menuBase = null;

    // Yaorozu and Item build the same MenuSceneOrganize class; the id still goes to sceneId_ and
    // to the header.
    switch (sceneId)
    {
      case Scene.Home:
        {
          menuBase = new MenuSceneHome(transform);
          break;
        }
      case Scene.Yaorozu:
        {
          menuBase = new MenuSceneOrganize(transform);
          break;
        }
      case Scene.Item:
        {
          menuBase = new MenuSceneOrganize(transform);
          break;
        }
      case Scene.Option:
        {
          menuBase = new MenuSceneOption(transform);
          break;
        }
      case Scene.Preparation:
        {
          menuBase = new MenuScenePreparation(transform);
          break;
        }
      case Scene.QuestResult:
        {
          menuBase = new MenuSceneQuestResult(transform);
          break;
        }
      case Scene.Sally:
        {
          menuBase = new MenuSceneSally(transform);
          break;
        }
      case Scene.Gacha:
        {
          menuBase = new MenuSceneGacha(transform);
          break;
        }
      case Scene.Friend:
        {
          menuBase = new MenuSceneFriendPlayer(transform);
          break;
        }
      case Scene.Shop:
        {
          menuBase = new MenuSceneShop(transform);
          break;
        }
      case Scene.Inbox:
        {
          menuBase = new MenuSceneInbox(transform);
          break;
        }
      case Scene.Challenge:
        {
          menuBase = new MenuSceneChallenge(transform);
          break;
        }
      case Scene.Notice:
        {
          menuBase = new MenuSceneNotice(transform);
          break;
        }
      case Scene.EventSelect:
        {
          menuBase = new MenuSceneEvent(transform);
          break;
        }
      case Scene.MultiPlay:
        {
          menuBase = new MenuSceneMultiPlay(transform);
          break;
        }
      case Scene.SingleQuestSelect:
        {
          menuBase = new MenuSceneSingleQuestSelect(transform);
          break;
        }
      case Scene.MultiQuestSelect:
        {
          menuBase = new MenuSceneMultiQuestSelect(transform);
          break;
        }
      case Scene.FreeMapSelect:
        {
          menuBase = new MenuSceneFreeMapSelect(transform);
          break;
        }
      case Scene.PictureBook:
        {
          menuBase = new MenuScenePictureBook(transform);
          break;
        }
      case Scene.Introduction:
        {
          menuBase = new MenuSceneIntroduction(transform);
          break;
        }
      case Scene.GotoTitle:
        {
          menuBase = new MenuSceneGotoTitle(transform);
          break;
        }
      // An unlisted id, including None, leaves menuBase null; System.Diagnostics.Debug.Assert
      // fires only in DEBUG builds, and SwitchScene then skips the fade-in for a null screen.
      default:
        // 起動するシーンの設定ミスのはず
        System.Diagnostics.Debug.Assert(false);
        break;
    }

    return menuBase;
  }

  //------------------------------------------------------------------------------------------//
  private IEnumerator SwitchScene(Scene sceneId)
  {
    isSwitching_ = true;

    // 透明なカバー
    MenuPanelObject switchSceneCover = new MenuPanelObject(
      SingletonBehaviour<MenuRoot>.Instance.transform,
        "SwitchSceneCover",
        new Vector3(0.0f, 0.0f, 0.0f),
        new Vector2(Screen.width, Screen.height),
        Color.clear);

    switchSceneCover.Object.transform.SetAsLastSibling();

    if (sceneBase_ != null)
    {
      yield return sceneBase_.FadeOut();

      // Waits for the load that LoadStartBefore started; the fade-out above runs first, so a load
      // shorter than the fade adds no delay.
      yield return new WaitWhile(() => operateId_ == Operate.Running);  // OK以外が帰ってきて次の処理に進まないように

      // On a load error the old screen stays: the state is reset, switching is unlocked, the old
      // screen fades back in, and sceneId_ and prevSceneId_ keep their values.
      if (operateId_ == Operate.Error)
      {
        // リセット ヘッダーをタップ出来るようにする処理が外に移ったため
        operateId_ = Operate.None;

        isSwitching_ = false;

        yield return sceneBase_.FadeIn();

        if (HeaderFooter != null)
        {
          HeaderFooter.TapGuard.SetActive(false);
        }
        Destroy(switchSceneCover.Object);
        yield break;
      }

      // Order: reset and save local data, drop the detail view and the image cache, then destroy
      // the old screen.
      Singleton<LocalSaveData.Body>.Instance.moveMeterForQuestGiveup_ = 0.0f;
      Singleton<MenuLocalDataUtility>.Instance.Save();

      yaorozuDetail_.Destroy();

      // キャッシュ削除
      Singleton<MenuImageManager>.Instance.Clear();

      sceneBase_.Destroy();

      // One frame passes before the unload starts; the unload runs as its own coroutine while the
      // new screen is built and faded in.
      yield return null;

      if (HeaderFooter != null)
      {
        HeaderFooter.TapGuard.SetActive(false);
      }

      StartCoroutine(UnloadUnusedAsset());
    }

    // The back button is turned on only once the tutorial restore point is Complete; otherwise its
    // current state is left alone.
    if (Singleton<MenuLocalDataUtility>.Instance.GetTutorialRestorePoint() == MenuProperty.TutorialRestorePoint.Complete)
    {
      SetBackButtonInteractableImpl(true);
    }

    prevSceneId_ = sceneId_;

    sceneId_ = sceneId;

    // If MakeScene returns null, the header still gets the new id, but no fade-in runs and
    // sceneBase_ stays null, so the next switch skips the teardown block.
    sceneBase_ = MakeScene(sceneId_);

    if (HeaderFooter != null)
    {
      HeaderFooter.SetCurrentScene(sceneId_);
    }

    if (sceneBase_ != null)
    {
      yield return sceneBase_.FadeIn();
    }

    isSwitching_ = false;

    Destroy(switchSceneCover.Object);

    yield return null;
  }

  //------------------------------------------------------------------------------------------//
  private IEnumerator UnloadUnusedAsset()
  {
    yield return Resources.UnloadUnusedAssets();
  }

  //------------------------------------------------------------------------------------------//
  public MenuYaorozuDetail CreateYaorozuDetail()
  {
    YaorozuDetail = yaorozuDetail_.CreateYaorozu();
    return YaorozuDetail;
  }

  //------------------------------------------------------------------------------------------//
  public void DestroyYaorozuDetail()
  {
    yaorozuDetail_.Destroy();
  }

  //------------------------------------------------------------------------------------------//
  public MenuAssistCharacterDetail CreateAssistDetail()
  {
    // 満腹度を画面に反映させる(現在サポート詳細は１度生成するとメニュー終了まで何も無くならない為に必要)
    YaorozuDetail = null;

    // The assist detail comes from the same holder as the Yaorozu detail; both Destroy methods
    // call that holder's Destroy.
    MenuAssistCharacterDetail assistObject = yaorozuDetail_.CreateAssist();

    return assistObject;
  }

  //------------------------------------------------------------------------------------------//
  public void DestroyAssistDetail()
  {
    yaorozuDetail_.Destroy();
  }

  /// <summary>
  /// A request is refused with false while one is queued or a switch is running; the first accepted
  /// request wins and later ones are dropped, not queued.
  /// </summary>
  private bool LoadStartImpl(Scene sceneId)
  {
    if (nextSceneId_ != Scene.None)
    {
      return false;
    }

    if (isSwitching_)
    {
      return false;
    }

    // The load starts before the id is queued, so it runs while the current screen is still
    // showing and fading out.
    LoadStartBefore(sceneId);

    nextSceneId_ = sceneId;

    return true;
  }

  /// <summary>
  /// Instance form of SetBackButtonInteractable; it needs HeaderFooter to be set.
  /// </summary>
  public void SetBackButtonInteractableImpl(bool isTrue)
  {
    MenuFooterManager footer = HeaderFooter.Footer;
    footer.SetBackButtonInteractable(isTrue);
  }

  private void LoadStartBefore(Scene sceneId)
  {
    // Goes through the singleton, which is this instance when the call comes from LoadStart.
    SingletonBehaviour<MenuManager>.Instance.IsOperate = Operate.None;

    IMenuLoadOperate load = null;

    // Ids without a case here start no load, so IsOperate stays None and SwitchScene does not wait
    // for them.
    switch (sceneId)
    {
      case Scene.Shop:
        {
          load = new MenuLoadOperateShop();
          StartCoroutine(load.Execute());

          break;
        }
      case Scene.Inbox:
        {
          load = new MenuLoadOperateInbox();
          StartCoroutine(load.Execute());

          break;
        }
      case Scene.Challenge:
        {
          load = new MenuLoadOperateChallenge();
          StartCoroutine(load.Execute());

          break;
        }
      case Scene.Gacha:
        {
          load = new MenuLoadOperateGachaSelect();
          StartCoroutine(load.Execute());

          break;
        }
      case Scene.Option:
        {
          load = new MenuLoadOperateOption();
          StartCoroutine(load.Execute());

          break;
        }
      case Scene.Friend:
        {
          load = new MenuLoadOperateFriend();
          StartCoroutine(load.Execute());

          break;
        }
      case Scene.Sally:
        {
          // ヘルパーを解放
          Singleton<MenuLocalDataUtility>.Instance.ClearHelperInfo();

          break;
        }
      case Scene.SingleQuestSelect:
        {
          load = new MenuLoadOperateQuestSelect();
          StartCoroutine(load.Execute());

          break;
        }
      case Scene.MultiQuestSelect:
        {
          load = new MenuLoadOperateQuestSelect();
          StartCoroutine(load.Execute());

          break;
        }
      case Scene.FreeMapSelect:
        {
          // FreeMapSelect starts its load only when no DeliverParam was handed over; with a param
          // the switch proceeds without a load.
          MenuFreeMapSelect.DeliverParam param = SingletonBehaviour<MenuManager>.Instance.DeliverObject as MenuFreeMapSelect.DeliverParam;
          if (param == null)
          { // モードを渡してきていない状態のみチェック
            load = new MenuLoadOperateFreeMapSelect();
            StartCoroutine(load.Execute());
          }

          break;
        }
      case Scene.Notice:
        {
          load = new MenuLoadOperateNotice();
          StartCoroutine(load.Execute());

          break;
        }

      default:
        break;
    }
  }

  /// <summary>
  /// Returns false when no manager exists or the request is refused; true means queued, not yet
  /// switched.
  /// </summary>
  public static bool LoadStart(Scene sceneId)
  {
    if (SingletonBehaviour<MenuManager>.Instance == null)
    { // シーン遷移可能なオブジェクトが無い場合は制限
      return false;
    }

    return SingletonBehaviour<MenuManager>.Instance.LoadStartImpl(sceneId);
  }



  /// <summary>
  /// Each back-button helper below does nothing when no manager exists and otherwise forwards to
  /// the footer.
  /// </summary>
  public static void RegisterBackButtonAction(Action action)
  {
    if (SingletonBehaviour<MenuManager>.Instance == null)
    { // シーン遷移可能なオブジェクトが無い場合は制限
      return;
    }

    MenuFooterManager footer = SingletonBehaviour<MenuManager>.Instance.HeaderFooter.Footer;
    footer.RegisterBackButtonAction(action);
  }

  public static void PushBackButtonAction(Action action)
  {
    if (SingletonBehaviour<MenuManager>.Instance == null)
    { // シーン遷移可能なオブジェクトが無い場合は制限
      return;
    }

    MenuFooterManager footer = SingletonBehaviour<MenuManager>.Instance.HeaderFooter.Footer;
    footer.PushBackButtonAction(action);
  }

  public static void PopBackButtonAction()
  {
    if (SingletonBehaviour<MenuManager>.Instance == null)
    { // シーン遷移可能なオブジェクトが無い場合は制限
      return;
    }

    MenuFooterManager footer = SingletonBehaviour<MenuManager>.Instance.HeaderFooter.Footer;
    footer.PopBackButtonAction();
  }

  public static void SetBackButtonInteractable(bool isTrue)
  {
    if (SingletonBehaviour<MenuManager>.Instance == null)
    { // シーン遷移可能なオブジェクトが無い場合は制限
      return;
    }

    SingletonBehaviour<MenuManager>.Instance.SetBackButtonInteractableImpl(isTrue);
  }
}
