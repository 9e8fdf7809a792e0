/*
 * Builds the player information screen and its two edit dialogs, and refreshes player data from
 * the server. MenuPlayerInfo's setup coroutine creates the title milestone, the animated detail
 * panel, and the name and weight dialogs. It then fills every text field from LoadUserData,
 * clamping most counts to PlayerDataMaximum limits. The name dialog validates input and sends a
 * rename request, updating the label, header and stored player only on success. The weight dialog
 * accepts 1 to 500, saves it locally, and calls back into MenuPlayerInfo to recompute calories.
 * MenuPlayerInfoUpdateOperate fetches player detail and marks MenuManager's operate state while it
 * does so.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using starling;

/********************
 プレイヤー情報クラス
********************/
public class MenuPlayerInfo : MenuOptionBase
{
  private MenuMilestone   milestone_;
  private MenuInOutAnimator      animator_;
  private Transform       detailRoot_;
  private TextMeshProUGUI playerName_;
  private MenuPlayerInfoEditName editName_;
  private MenuPlayerInfoEditWeight editWeight_;
  private MenuInstantiateObject iconObj_;

  /// <summary>
  /// Set by the back button action registered in SetActive(true). It stays true until ClearBackFlag
  /// is called.
  /// </summary>
  public bool IsBack { get; private set; }

  readonly CachedGameObject cachedObject_ = new CachedGameObject("UI/Option/PlayerDetail");
  public MenuPlayerInfo(Transform parent)
    : base(parent, "PlayerInfoRoot")    {
  }
  /// <summary>
  /// isSetup_ is false while objects are built. milestone_ is created first because FadeIn and
  /// FadeOut wait for it to be non-null before touching animator_.
  /// </summary>
  protected override IEnumerator SetupCoroutine()  {
    /**********************
     基礎となるオブジェクトのセットアップ
    **********************/
    isSetup_ = false;
    milestone_ = new MenuMilestone(object_.transform, object_.name + "Milestone");
    milestone_.Title.text = MixedTextMasterData.GetValue("MenuTitlePlayerInformation");
    ClearBackFlag();
    var animObj = new MenuAnimatorObject(object_.transform, cachedObject_.I, "PlayerDetail");
    animator_ = animObj.Animator;
    detailRoot_ = animObj.RootObject.transform;

    editName_ = new MenuPlayerInfoEditName(object_.transform);
    // SetBurnedCalories is handed to the weight dialog so the calorie field is refreshed after
    // each weight entry.
    editWeight_ = new MenuPlayerInfoEditWeight(object_.transform, SetBurnedCalories);

    Toggle todaysLog = detailRoot_.Find("List/Scroll View/Viewport/Layout/RecordingSwitching/RecordTgl/Tgl").GetComponent<Toggle>();
    // The toggle is the inverse of the stored setting: isOn true means today's calorie logs are
    // not shown, so the listener stores the negation.
    todaysLog.isOn = !Singleton<MenuLocalDataUtility>.Instance.IsShowLogsTodaysCalory();
    todaysLog.onValueChanged.AddListener((bool isTrue) => {
      Singleton<MenuLocalDataUtility>.Instance.SetShowLogsTodaysCalory(!isTrue);
    });

    SetupInfo();

    SetActive(true);
    isSetup_ = true;
    yield return null;
  }
  void BackButtonCallback()  {
    IsBack = true;
  }
  public override IEnumerator Destroy()  {
    SetActive(false);

    // Base cleanup waits until the panel's layer 0 reaches "Hide", so the out animation finishes
    // first.
    yield return new WaitWhile(() => !animator_.IsName(0, "Hide"));
    yield return base.Destroy();
  }
  public void SetActive(bool isActive)  {
    if (isActive)    {
      // The back button action is registered on each activation; deactivation only plays the out
      // animation and hides the milestone.
      MenuManager.RegisterBackButtonAction(BackButtonCallback);
      animator_.In();
      milestone_.SetActive(isActive);
    }    else    {
      animator_.Out();
      milestone_.SetActive(isActive);
    }
  }
  public void ClearBackFlag()    {
    IsBack = false;
  }
  /// <summary>
  /// プレイヤーの情報をセットアップする
  /// </summary>
  void SetupInfo() {
    var pd = LoadUserData.Instance.Data.Player;
    var layout = detailRoot_.Find("List/Scroll View/Viewport/Layout");
    var nameGroup = layout.Find("PlayerNameSpace/PlayerName/PlayerNameGroup");
    var changeButton = nameGroup.Find("BtnChange").GetComponent<ExButton>();
    changeButton.onClick.AddListener(EditNameButtonCallback);
    playerName_ = nameGroup.Find("PlayerName").GetComponent<TextMeshProUGUI>();
    playerName_.text = pd.Name;

    var weightGroup = layout.Find("PlayerNameSpace/PlayerName/PlayerWeightGroup");
    var changeWeightButton = weightGroup.Find("BtnChange").GetComponent<ExButton>();
    changeWeightButton.onClick.AddListener(EditWeightButtonCallback);

    // Each section reads the same layout root and writes its values through SetText.
    SetupBasicInfo(layout);
    SetupFriendInfo(layout);
    SetupPlayLogInfo(layout);
    SetupQuestLogInfo(layout);
  }
  /// <summary>
  /// 基本情報をセットアップ
  /// </summary>
  void SetupBasicInfo(Transform root)   {
    var pd = LoadUserData.Instance.Data.Player;
    var yaoCount = LoadUserData.Instance.Data.YaorozuList.Count;
    var equipCount = LoadUserData.Instance.Data.EquipmentList.Count;
    var statistics = LoadUserData.Instance.Data.Statistics;

    SetText(root, "PlayerID/Individual/ValGroup/Val", Singleton<MenuLocalDataUtility>.Instance.GetPlayerIdForView());
    SetText(root, "PlayerRank/Individual/ValGroup/Val", pd.Rank.ToString());
    // "#,0" adds group separators and drops decimals, so 1234567 shows as "1,234,567" in a culture
    // using commas.
    SetText(root, "ZennyPossession/Individual/ValGroup/Val", pd.DisplayZenny.ToString("#,0"));
    var spiritBallCountRoot = root.Find("SpiritBallPossessionSum/Individual/ValGroup");
    // The total is the sum of free and value spirit balls, while the two rows below show each
    // part.
    SetText(spiritBallCountRoot, "Val", (statistics.FreeSpiritBallCount + statistics.ValueSpiritBallCount).ToString());
    SetText(root, "SpiritBallPossessionFree/Individual/ValGroup/Val", statistics.FreeSpiritBallCount.ToString());
    SetText(root, "SpiritBallPossessionValue/Individual/ValGroup/Val", statistics.ValueSpiritBallCount.ToString());

    var yaoyrozuPossessionRoot = root.Find("YaorozuPossession/Individual/ValGroup");
    // Clamp caps the shown count at the maximum. A count of 1200 with a maximum of 999 would show
    // 999.
    yaoCount = Mathf.Clamp(yaoCount , 0, Singleton< PlayerDataMaximum >.Instance.yaoyorozuMaximum);
    SetText(yaoyrozuPossessionRoot, "Val", yaoCount.ToString());

    var equipmentPossessionRoot = root.Find("EquipmentPossession/Individual/ValGroup");
    SetText(equipmentPossessionRoot, "Val", equipCount.ToString());
    // Shows the equipment limit next to the unclamped owned count.
    SetText(equipmentPossessionRoot, "ValMax", pd.EquipmentLimit.ToString());
  }
  /// <summary>
  /// フレンド情報セットアップ
  /// </summary>
  void SetupFriendInfo(Transform root)  {
    var statistics = LoadUserData.Instance.Data.Statistics;
    SetText(root,"Followerd/Individual/ValGroup/Val", statistics.FollowCount.ToString() );
    SetText(root,"Follower/Individual/ValGroup/Val", statistics.FollowerCount.ToString() );
    SetText(root,"FollowerdFollower/Individual/ValGroup/Val", statistics.MutualFollowCount.ToString() );
  }
  /// <summary>
  /// プレイログセットアップ
  /// </summary>
  void SetupPlayLogInfo(Transform root)  {
    var statistics = LoadUserData.Instance.Data.Statistics;
    var days = statistics.LoginDays;
    days = Mathf.Clamp(days, 0, Singleton<PlayerDataMaximum>.Instance.loginMaximum);
    SetText(root,  "LoginDays/Individual/ValGroup/Val", days.ToString() );
    // The distance is divided by 1000 before clamping, so the maximum applies to the scaled value.
    // For example, 12345 becomes 12.345 and shows as "12.3" with F1.
    var totalMoveDistance = (float)(statistics.TotalMoveDistance/1000.0);
    totalMoveDistance = Mathf.Clamp(totalMoveDistance, 0, Singleton< PlayerDataMaximum>.Instance.totalMoveMaximum );
    SetText(root,"TotalTravelDistance/Individual/ValGroup/Val", totalMoveDistance.ToString( "F1" ) );
    var totalCalori = statistics.TotalBurnedCalories;
    totalCalori = Mathf.Clamp(totalCalori, 0, Singleton< PlayerDataMaximum >.Instance.totalCalorieMaximum );
    SetText(root,"TotalCalorieExpenditure/Individual/ValGroup/Val", totalCalori.ToString());
  }
  /// <summary>
  /// クエストログ
  /// </summary>
  void SetupQuestLogInfo(Transform root)  {
    var statistics = LoadUserData.Instance.Data.Statistics;
    var enterNum = statistics.QuestEnterNum;
    var treasureNum = statistics.GatheringTreasureNum;
    var mineNum = statistics.GatheringMineNum;
    var fishNum = statistics.GatheringFishNum;
    var insectNum = statistics.GatheringInsectNum;
    var battleNum = statistics.QuestBattleNum;
    var multiEnterNum = statistics.MultiQuestEnterNum;
    // Each quest statistic is clamped between 0 and its own maximum before display.
    enterNum    = Mathf.Clamp(enterNum,    0, Singleton< PlayerDataMaximum >.Instance.questStartMaximum );
    treasureNum = Mathf.Clamp(treasureNum, 0, Singleton< PlayerDataMaximum >.Instance.treasureMaximum );
    mineNum     = Mathf.Clamp(mineNum,     0, Singleton< PlayerDataMaximum >.Instance.collectMaximum );
    fishNum     = Mathf.Clamp(fishNum,     0, Singleton< PlayerDataMaximum >.Instance.fishingMaximum );
    insectNum   = Mathf.Clamp(insectNum,   0, Singleton< PlayerDataMaximum >.Instance.insectcollectMaximum );
    battleNum   = Mathf.Clamp(battleNum,   0, Singleton< PlayerDataMaximum >.Instance.battleMaximum );
    multiEnterNum = Mathf.Clamp(multiEnterNum, 0, Singleton< PlayerDataMaximum >.Instance.multiquestStartMaximum );

    SetText(root,"QuestCount/Individual/ValGroup/Val",    enterNum.ToString() );
    SetText(root,"QuestSearchTreasureBox/Individual/ValGroup/Val", treasureNum.ToString() );
    SetText(root,"QuestSearchMining/Individual/ValGroup/Val", mineNum.ToString() );
    SetText(root,"QuestSearchFishing/Individual/ValGroup/Val", fishNum.ToString() );
    SetText(root,"QuestSearchInsectCatch/Individual/ValGroup/Val", insectNum.ToString() );
    SetText(root,"QuestBattleCount/Individual/ValGroup/Val", battleNum.ToString() );
    SetText(root,"MultiQuestCount/Individual/ValGroup/Val", multiEnterNum.ToString() );
  }

  void SetText( Transform root, string path, string text)  {
    // Transform.Find returns null when no child matches the path, so a path absent from the prefab
    // throws here.
    var txt = root.Find( path ).GetComponent<TextMeshProUGUI>();
    txt.text = text;
  }
  
  public override IEnumerator FadeIn()   {
    // FadeIn can be started before setup finishes; it waits until SetupCoroutine has created
    // milestone_.
    yield return new WaitWhile(() => milestone_ == null);

    SetActive(true);

    yield return new WaitWhile(() => !animator_.IsName(0, "Show"));
  }
  public override IEnumerator FadeOut() {
    yield return new WaitWhile(() => milestone_ == null);

    SetActive(false);

    yield return new WaitWhile(() => !animator_.IsName(0, "Hide"));
  }
  /// <summary>
  /// 名前編集ボタン押下時
  /// </summary>
  public void EditNameButtonCallback() {
    // The name and weight dialogs are exclusive: one will not open while the other is active.
    if( editWeight_.IsActive ){ return; }
    editName_.ClearSelect();
    // The dialog keeps this label so it can prefill the input now and write the new name back
    // after a successful request.
    editName_.SetNameText(playerName_);
    editName_.SetActive(true);
  }
  /// <summary>
  /// 体重編集ボタン押下時
  /// </summary>
  public void EditWeightButtonCallback() {
    if( editName_.IsActive ){ return; }
    editWeight_.ClearSelect();
    editWeight_.SetActive( true );
  }
  /// <summary>
  /// アイコン表示
  /// </summary>
  IEnumerator IconSetCoroutine( YaorozuMasterData masterData )  {
    var trans = iconObj_.GetObject().transform;
    var image = new CharaIconUtility.ImageBundle( trans );
    image.charaImage_.color = Color.clear;
    image.frameImage_.color = Color.clear;
    
    var chara = Singleton< MenuImageManager >.Instance.GetIconChara(masterData.character_.id_, MenuImageLoadType.Sync) as MenuImageHolderData;
    var frame = MenuImageManager.Instance.GetIconCharaFrame(masterData.character_.element_, masterData.character_.rarity_, MenuImageLoadType.Sync) as MenuImageHolderData;
    var plate = MenuImageManager.Instance.GetIconCharaPlate(masterData.character_.rarity_, MenuImageLoadType.Sync) as MenuImageHolderData;
    
    if(!chara.IsSetImage || !frame.IsSetImage || !plate.IsSetImage) {
      yield return new WaitUntil(() => chara.IsSetImage && frame.IsSetImage && plate.IsSetImage );
    }
    CharaIconUtility.SetIcon(trans, chara.Image, frame.Image, plate.Image, masterData.character_.rarity_ == RarityValue.Type.UR);
    var defImg = CharaIconUtility.GetPrefabImageBundle(); 
    image.charaImage_.color = defImg.charaImage_.color;
    image.frameImage_.color = defImg.frameImage_.color;

  }
  /// <summary>
  /// 消費カロリー設定 (体重変更時にコールバック)
  /// </summary>
  public void SetBurnedCalories() {
    // Recalculates the total from the stored statistics and rewrites only the calorie field.
    PlayerStatisticsData statistics = LoadUserData.Instance.Data.Statistics;
    statistics.CalcBurnedCalories();
    var root = detailRoot_.Find("List/Scroll View/Viewport/Layout");
    SetText(root, "TotalCalorieExpenditure/Individual/ValGroup/Val", statistics.TotalBurnedCalories.ToString());
  }
}

/********************
 プレイヤー名称変更クラス
********************/
public class MenuPlayerInfoEditName : MenuDialogBase
{
  private MenuInOutAnimator  animator_;
  private TMP_InputField inputField_;
  private TextMeshProUGUI   nameText_;
  private TextMeshProUGUI   attentionText_;
  private ProhibitedWordChecker wordCheck_;
  private ExButton applyBtn_;
  private ExButton cancelBtn_;

  readonly CachedGameObject cacheObj_ = new CachedGameObject("UI/Option/PlayerNameChangeDialog");
  public MenuPlayerInfoEditName(Transform parent)
    : base(parent)  {
    Initialize(cacheObj_.I );
    RootObject.name = "PlayerNameChangeDialog";

    inputField_ = RootObject.transform.Find("Dialog/ContentSpace/InputFieldMail" ).GetComponent<TMP_InputField>();
    // characterLimit 0 lets the field accept any length. Length is instead reflected by the
    // caution text and by the word checker's settings for the apply button.
    inputField_.characterLimit = 0;
    nameText_ = null;
    attentionText_ = RootObject.transform.Find("Dialog/ContentSpace/TextCaution" ).GetComponent<TextMeshProUGUI>();
    // Runs once with an empty string so the caution text starts on the normal message;
    // attentionText_ must already be assigned.
    OnValueChangeCallback( string.Empty );
    ApplyEvent.AddListener(ApplyAction);
    CancelEvent.AddListener(CancelAction);
    applyBtn_ = ApplyObject.GetComponent<ExButton>();
    cancelBtn_ = CancelObject.GetComponent<ExButton>();
    
    applyBtn_.SetButtonSE( ExButton.SEType.Ok );
    cancelBtn_.SetButtonSE( ExButton.SEType.Cancel );
    wordCheck_ = new ProhibitedWordChecker();
    wordCheck_.Initialize(inputField_,false, OnValueChangeCallback );
    wordCheck_.SetButtonInteractable(applyBtn_, 1, Singleton< PlayerDataMaximum >.Instance.playerNameLengthLimit );
  }
  public void SetNameText(TextMeshProUGUI nameText)  {
    nameText_ = nameText;
    // A null label leaves the input text unchanged.
    if(nameText_ == null ) { return; }

    inputField_.text = nameText_.text;
  }
  void CancelAction() {
    SetActive(false);
  }
  void ApplyAction() {
    // The apply work runs as a coroutine on a component added to the dialog's root object.
    var com = RootObject.AddComponent < MenuCoroutineComponent >();
    com.SetCoroutine( new MenuCoroutineFunc(ApplyActionCoroutine) );
  }
  IEnumerator ApplyActionCoroutine()  {
    string inputName = string.Empty;

    // When validation fails, inputName stays empty, so both invalid and empty input lead to the
    // prohibit dialog.
    if( ProhibitedWordMasterDataBundle.ValidUserName(inputField_) ) {
      inputName = inputField_.text;
    }
    if( !inputName.IsNullOrEmpty() ) {
      yield return WebOperate();
    }
    else {
      yield return ShowProhibitDialog();
    }
  }
  IEnumerator ShowProhibitDialog()  {
    string title = MixedTextMasterData.GetValue( "MenuDialogProhibitTitle" );
    string message = MixedTextMasterData.GetValue( "MenuDialogProhibitMessage" );
    yield return TopDialogManager.Instance.ShowOk(title, message, null, null);

    // Restores the input to the current label's name, which needs SetNameText to have been called
    // with a label.
    inputField_.text = nameText_.text;
    ClearSelect();
  }
  IEnumerator WebOperate()  {
      var request = new Web.RequestSavedataEditPlayerName {
        nickname = inputField_.text
      };
      var webOp = new MenuWebUtility< Web.RequestSavedataEditPlayerName, Web.ResponseSavedataEditPlayerName >();
      yield return webOp.ExecuteCoroutine(request);
      // Only a Complete result updates the name and closes the dialog; any other result leaves it
      // open with the typed text.
      if(webOp.Result == MenuWebUtility< Web.RequestSavedataEditPlayerName, Web.ResponseSavedataEditPlayerName >.ResultId.Complete ) {
        if(nameText_ != null ) {
          nameText_.text = inputField_.text;
          // The stored player name is updated only when the header exists, alongside the header's
          // display.
          if( MenuRoot.HeaderFooter != null ) {
            MenuRoot.HeaderFooter.Header.SetPlayerName( nameText_.text );
            var data = LoadUserData.Instance.Data.Player; 
            data.Name = nameText_.text;
            LoadUserData.Instance.Data.Player = data;
          }
        }
        SetActive(false);
      }
  }
  void OnValueChangeCallback(string input)  {
    if( attentionText_ == null ) { return; }
    // The caution key depends on length. With a limit of 10, a 10-character name uses
    // "MenuPlayerNameInput" and an 11-character one uses "MenuPlayerNameInputOver".
    string cationKey = input.Length <= Singleton< PlayerDataMaximum >.Instance.playerNameLengthLimit ? "MenuPlayerNameInput" : "MenuPlayerNameInputOver";
    attentionText_.text = MixedTextMasterData.GetValue(cationKey);
  }
}

/********************
 プレイヤー体重変更クラス
********************/
public class MenuPlayerInfoEditWeight : MenuDialogBase  {
  private MenuInOutAnimator  animator_;
  private TMP_InputField inputField_;
  private TextMeshProUGUI   weightText_;
  private UnityEngine.Events.UnityAction action_;

  readonly CachedGameObject cacheObj_ = new CachedGameObject("UI/Option/PlayerWeightChangeDialog");

  public MenuPlayerInfoEditWeight(Transform parent, UnityEngine.Events.UnityAction action)
    : base(parent)    {
    Initialize(cacheObj_.I);
    RootObject.name = "PlayerWeightChangeDialog";

    var contentSpace = RootObject.transform.Find("Dialog/ContentSpace");
    
    var text = contentSpace.Find("TextUP").GetComponent<TextMeshProUGUI>();
    text.text = MixedTextMasterData.GetValue("MenuDialogWeightMessage1");
    text = contentSpace.Find("TextUnder").GetComponent<TextMeshProUGUI>();
    text.text = MixedTextMasterData.GetValue("MenuDialogWeightMessage2");

    weightText_ = contentSpace.Find("Count").GetComponent<TextMeshProUGUI>();
    // Shows the weight currently stored in local data.
    weightText_.text = Singleton< MenuLocalDataUtility >.Instance.GetWeight().ToString();

    inputField_ = contentSpace.Find("InputFieldMail").GetComponent<TMP_InputField>();
    
    // Integer-only input with 3 characters allows values up to 999; the apply step narrows the
    // accepted range further.
    inputField_.contentType = TMP_InputField.ContentType.IntegerNumber;
    inputField_.characterLimit = 3;
    ApplyEvent.AddListener(ApplyAction);
    CancelEvent.AddListener(CancelAction);

    ExButton apply_ = ApplyObject.GetComponent<ExButton>();
    ExButton cancel_ = CancelObject.GetComponent<ExButton>();

    apply_.SetButtonSE( ExButton.SEType.Ok );
    cancel_.SetButtonSE( ExButton.SEType.Cancel );
    // Invoked after every apply attempt, whether or not it succeeds.
    action_ = action;
  }
  void CancelAction() {
    SetActive(false);
  }
  void ApplyAction() {
    var com = RootObject.AddComponent < MenuCoroutineComponent >();
    com.SetCoroutine( new MenuCoroutineFunc(ApplyActionCoroutine) );
  }
  IEnumerator ApplyActionCoroutine()  {
    bool isEna = false;
    int inputWeight;
    if(int.TryParse(inputField_.text, out inputWeight)) {
      // Only 1 through 500 is accepted. "72" saves and closes the dialog; "0", "600", "-5" or
      // empty text shows the failure dialog and keeps it open.
      isEna = inputWeight > 0 && inputWeight <= 500;
      if(isEna){
        Singleton< MenuLocalDataUtility >.Instance.SetWeight(inputWeight);
        Singleton< MenuLocalDataUtility >.Instance.Save();
        
        yield return TopDialogManager.Instance.ShowOk(
          MixedTextMasterData.GetValue("MenuDialogWeightTitle")
          ,MixedTextMasterData.GetValue("MenuDialogWeightSuccess"),null,null);
        SetActive(false);
      }
    }
    if(!isEna){
      yield return TopDialogManager.Instance.ShowOk(
        MixedTextMasterData.GetValue("MenuDialogWeightTitle")
        ,MixedTextMasterData.GetValue("MenuDialogWeightFail"),null,null);
    }
    // On both paths the label is refreshed from storage, the input is cleared, and the callback
    // runs, so calories are recomputed even after a failure.
    weightText_.text = Singleton< MenuLocalDataUtility >.Instance.GetWeight().ToString();
    inputField_.text = string.Empty;
    ClearSelect();
    action_();
    yield return null;
  }
}
/********************
 プレイヤー情報更新
********************/
public class MenuPlayerInfoUpdateOperate
{
  public MenuPlayerInfoUpdateOperate()
  {
  }
  public IEnumerator Execute()
  {
    // The state is Running during the request, then set to Error. It becomes None only on
    // Complete, so any other result leaves it at Error.
    SingletonBehaviour< MenuManager >.Instance.IsOperate = MenuManager.Operate.Running;

    var request = new Web.RequestSavedataGetPlayerDetail();
    var webOp = new MenuWebUtility<Web.RequestSavedataGetPlayerDetail, Web.ResponseSavedataGetPlayerDetail>();
    yield return webOp.ExecuteCoroutine(request);

    SingletonBehaviour< MenuManager >.Instance.IsOperate = MenuManager.Operate.Error;

    if (webOp.Result == MenuWebUtility<Web.RequestSavedataGetPlayerDetail, Web.ResponseSavedataGetPlayerDetail>.ResultId.Complete)
    {
      // Player data and statistics are both rebuilt from the same player-detail response.
      LoadUserData.Player.Setup(webOp.Response);
      var statistics = LoadUserData.Instance.Data.Statistics;
      LoadUserData.Instance.Data.Statistics.Setup( webOp.Response );
      SingletonBehaviour< MenuManager >.Instance.IsOperate = MenuManager.Operate.None;
    }
    yield return null;
  }
}
