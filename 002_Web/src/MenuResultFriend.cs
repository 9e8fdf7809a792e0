/*
 * Friend request panel for the quest helper. The constructor instantiates the prefab, fills in the
 * helper's name, level, HP, strength, skill slots, ability slots and icon, and wires the two
 * buttons. The buttons only record a choice in IsSelect; the owner polls it and calls ClearSelect.
 * On acceptance, ApplyCoroutine runs OperateFollow, shows the result dialog with IsResult and the
 * helper's nickname, and waits until the dialog closes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using starling;

/// <summary>
/// フレンド承認画面.
/// </summary>
public class MenuResultFriend : MenuResultBase
{
  /// <summary>
  /// 報酬画面結果.
  /// </summary>
  public enum Result : int
  {
    /// <summary>なし.</summary>
    None = 0,
    /// <summary>成功.</summary>
    Success,
    /// <summary>失敗.</summary>
    FailedFollow,
    /// <summary>失敗.</summary>
    FailedFollower,
  }

  /// <summary>
  /// 選択フラグ.
  /// </summary>
  public enum Select : int
  {
    None = 0,
    Yes,
    No,
  }

  // メンバ.
  /// <summary>親オブジェクト.</summary>
  GameObject rootObject_ = null;
  
  /// <summary>Web通信用アイコンデータ情報.</summary>
  MenuHelperData helperData_ = null;
  /// <summary>アイコンオブジェクト.</summary>
  private MenuInstantiateObject instObj_ = null;
  /// <summary>承認ボタン．</summary>
  private UnityEngine.UI.Button yesBtn_ = null;
  /// <summary>拒否ボタン．</summary>
  private UnityEngine.UI.Button noBtn_ = null;

  // キャッシュオブジェクト.
  private CachedGameObject cacheObj_ = new CachedGameObject("UI/Result/ResultFriend");

//----------------------------------------
// パブリック

  public Select IsSelect { get; private set; }
  /// <summary>
  /// Set only by OperateFollow. It stays None when the web request does not complete.
  /// </summary>
  public Result IsResult { get; private set; }

  public MenuHelperData HelperData
  { get { return helperData_; } }
  public GameObject RootObject
  { get { return rootObject_; } }

//----------------------------------------
// プライベートメソッド

  public MenuResultFriend(Transform parent, MenuHelperData helperData)
  {
    helperData_ = helperData;

    rootObject_ = MenuInstantiateObject.Instantiate(parent, cacheObj_.I, "ResultFriend");

    Transform trans = rootObject_.transform;

    // フレンド情報.
    Transform infoGroup = trans.Find("HelpPlayerGroup/HelperGroup");

    // 名前.
    TextMeshProUGUI nameText = infoGroup.Find("Name/Text").GetComponent<TextMeshProUGUI>();
    nameText.text = helperData.NickName;

    // キャラクター情報.
    MenuCharacterData characterData = helperData.CharacterData;

    // レベル.
    TextMeshProUGUI lvText = infoGroup.Find("Lv/Text").GetComponent<TextMeshProUGUI>();
    lvText.text = characterData.Status.Level.ToString();

    // 体力.
    TextMeshProUGUI hpText = infoGroup.Find("Hp/Body/Text").GetComponent<TextMeshProUGUI>();
    hpText.text = characterData.Status.Hp.ToString();

    // 攻撃力.
    TextMeshProUGUI strText = infoGroup.Find("Atk/Body/Text").GetComponent<TextMeshProUGUI>();
    strText.text = characterData.Status.Strength.ToString();

    // スキル.
    for ( int i = 0; i < EquipmentData.MaxEquipmentCount; ++i ) {
      // One slot per equipment index, with two-digit names: index 1 looks up "Skill01/Body/". An
      // empty command is handled by SetSkill.
      RectTransform skillTrans = infoGroup.Find(string.Format("Skill{0:D2}/Body/", i)).GetComponent<RectTransform>();
      SetSkill(skillTrans, characterData.Data.EquipCommand[i]);
    }

    // アビリティスロット.
    for ( int i = 0; i < 2; ++i ) {
      // Exactly two ability slots are read, "Ability00" and "Ability01". An empty entry shows the
      // blank-ability text.
      TextMeshProUGUI abilityText = infoGroup.Find(string.Format("Ability{0:D2}/Body/TextAbility", i)).GetComponent<TextMeshProUGUI>();
      AbilityData abilityData = characterData.Data.AllAbilityData[i];
      if ( null != abilityData ) {
        abilityText.text = abilityData.Abbreviation;
      } else {
        abilityText.text = MixedTextMasterData.GetValue("MenuBlankAbility");
      }
    }

    // キャラクターアイコン.
    RectTransform posIcon = infoGroup.Find("PosCharaIcon") as RectTransform;
    // The icon is sized to the placeholder's sizeDelta. It is filled from the helper's character
    // data by a coroutine component attached to the icon object itself.
    instObj_ = new MenuInstantiateObject(posIcon, CharaIconUtility.IconPrefab, "CharaIcon", posIcon.sizeDelta);
    MenuCoroutineComponent component = instObj_.GetObject().AddComponent<MenuCoroutineComponent>();
    component.SetCoroutine(
      new MenuCoroutineFunc<Transform, YaorozuData>( MenuIconSetUtility.SetIconSync, instObj_.GetObject().transform, characterData.Data )
    );

    // ボタン.
    noBtn_ = trans.Find("BtnSpace/LayoutItem/BtnCancel").GetComponent<Button>();
    yesBtn_ = trans.Find("BtnSpace/LayoutItem/BtnApply").GetComponent<Button>();

    // Both callbacks only record a choice. Nothing here hides the panel or sends a request.
    noBtn_.onClick.AddListener(NoButtonCallback);
    yesBtn_.onClick.AddListener(YesButtonCallback);

    // アニメーター.
    Animator = new MenuInOutAnimator(rootObject_.GetComponent<Animator>());

    // IsSelect starts at None, so the first button press is accepted.
    IsSelect = Select.None;
    IsResult = Result.None;
  }

  /// <summary>
  /// スキルの設定.
  /// </summary>
  /// <param name="skillRoot">スキル親.</param>
  /// <param name="command">スキルの情報.</param>
  private void SetSkill(RectTransform skillRoot, SkillCommandData command)
  {
    TextMeshProUGUI name = skillRoot.Find("TextSkillName").GetComponent<TextMeshProUGUI>();
    TextMeshProUGUI point = skillRoot.Find("TextSp").GetComponent<TextMeshProUGUI>();

    // A missing command shows the blank-skill text with "0" points. The icon object is still
    // created and is hidden later by SetIcon.
    if ( null != command ) {
      name.text = command.Name;
      point.text = command.NeedPoint.ToString();
    } else {
      name.text = MixedTextMasterData.GetValue("MenuBlankSkill");
      point.text = "0";
    }

    // アイコン生成.
    Transform posIcon = skillRoot.Find("PosSkillIcon");
    // The skill icon is sized to the whole slot rect, not to its PosSkillIcon anchor.
    MenuInstantiateObject instObj = new MenuInstantiateObject(posIcon, SkillIconUtility.IconPrefab, "SkillIcon", skillRoot.rect.size);

    GameObject obj = instObj.GetObject();
    // The true argument also includes inactive children. Each Graphic under the icon stops being a
    // raycast target, so the icon does not catch taps meant for the panel.
    foreach ( Graphic graphic in obj.GetComponentsInChildren<Graphic>(true) ) {
      graphic.raycastTarget = false;
    }
    MenuCoroutineComponent component = obj.AddComponent<MenuCoroutineComponent>();
    component.SetCoroutine(
      new MenuCoroutineFunc<Transform, SkillCommandData>( SetIcon, obj.transform, command )
    );
  }

  /// <summary>
  /// アイコンの設定.
  /// </summary>
  /// <param name="root">親の位置.</param>
  /// <param name="data">キャラクターデータ.</param>
  private IEnumerator SetIcon( Transform root, SkillCommandData data )
  {
    // A null command hides the icon object and loads no image.
    if ( null == data ) {
      root.gameObject.SetActive( false );
    }
    else {
      root.gameObject.SetActive( true );

      MenuImageHolderData skillIcon = Singleton<MenuImageManager>.Instance.GetIconSkill( data.Element, data.ButtonType, MenuImageLoadType.Sync );
      // Image loading may finish later than the request, so the coroutine waits until IsSetImage
      // is true before applying the image.
      if ( skillIcon.IsSetImage == false ) {
        yield return new WaitUntil( () => skillIcon.IsSetImage );
      }
      SkillIconUtility.SetIcon( root, skillIcon.Image );
    }

    yield return null;
  }

  /// <summary>
  /// 拒否ボタンの処理.
  /// </summary>
  private void NoButtonCallback()
  {
    // First press wins. A second press on either button is ignored until ClearSelect returns
    // IsSelect to None.
    if ( Select.None != IsSelect ) {
      return;
    }

    // 拒否に選択が偏る.
    IsSelect = Select.No;
  }

  /// <summary>
  /// 承認ボタンの処理.
  /// </summary>
  private void YesButtonCallback()
  {
    if ( Select.None != IsSelect ) {
      return;
    }

    // 承認に選択が偏る.
    IsSelect = Select.Yes;
  }

  /// <summary>
  /// 選択をキャンセルする
  /// </summary>
  public void ClearSelect()
  {
    IsSelect = Select.None;
  }

  /// <summary>
  /// フレンド申請用.
  /// </summary>
  private IEnumerator OperateFollow()
  {
    // IsResult is reset on each call, so a failed request reports None rather than an earlier
    // outcome.
    IsResult = Result.None;

    PlayerStatisticsData playerStat = Singleton<LoadUserData>.Instance.Data.Statistics;
    // At or above the follow maximum the request is not sent and the result is FailedFollow. For
    // example, with a maximum of 50 and FollowCount 50 the request is refused locally.
    if ( playerStat.FollowCount >= Singleton<PlayerDataMaximum>.Instance.followPlayerMaximum ) {
      // フォロー人数上限.
      IsResult = Result.FailedFollow;
    } else {

      // 選んだキャラにフレンド申請する.
      MenuWebUtility<Web.RequestFiendFollow, Web.ResponseFiendFollow> webOp = new MenuWebUtility<Web.RequestFiendFollow, Web.ResponseFiendFollow>();
      Web.RequestFiendFollow request = new Web.RequestFiendFollow()
      {
        target_unique_id = HelperData.PlayerUniqueId
      };

      // Waits for the web operation to finish. Only the Complete result id turns into Success.
      yield return webOp.ExecuteCoroutine(request);

      // 成功.
      if ( webOp.Result == MenuWebUtility<Web.RequestFiendFollow, Web.ResponseFiendFollow>.ResultId.Complete )
      {
        IsResult = Result.Success;
      }
    }

    yield return null;
  }


  /// <summary>
  /// 承認処理.
  /// </summary>
  public IEnumerator ApplyCoroutine()
  {
    yield return OperateFollow();

    MenuCommonDialog.ShowFollowerResult( IsResult, this.HelperData.NickName );
    // 画面を閉じるまでここで待っておく
    yield return null;
    // After one more frame, keeps yielding while the common dialog reports it is showing, so the
    // caller's continuation runs after the dialog closes.
    yield return new WaitWhile(() => MenuCommonDialog.IsShowing);
  }
}
