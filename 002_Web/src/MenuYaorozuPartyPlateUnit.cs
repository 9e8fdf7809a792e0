/*
 * Drives one party slot's display: a character icon, a row of skill buttons, level and status
 * texts, two ability names and an assist-character icon, all found under the root by fixed child
 * paths. The constructor instantiates the character icon, collects one anchor per skill slot and
 * attaches the assist icon component. SetParamData fills everything from a MenuCharacterData and
 * falls back to placeholder values when it is null. It also starts coroutines that load the
 * character images and rebuild each skill button. SetAssistCharacterData updates only the assist
 * icon.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class MenuYaorozuPartyPlateUnit
{
  public ExButton CharaButton { get; private set; } // キャラボタン
  public ExButton AssistCharaButton { get; private set; } // アシストキャラ情報のボタンデータ


  public MenuYaorozuPartyPlateUnit(
    Transform root,
    MenuYaorozuPartySkillButton pref
  )
  {
    root_ = root;
    pref_ = pref;

    // キャラアイコンのセットアップ
    Transform posChara = root_.Find(CHARA_PATH);
    RectTransform rt = posChara as RectTransform;
    // The icon prefab is instantiated under the placeholder and sized to the placeholder's
    // sizeDelta.
    MenuInstantiateObject instObj = new MenuInstantiateObject(
      posChara,
      CharaIconUtility.IconPrefab,
      CHARA_NAME,
      rt.sizeDelta
    );
    charaRoot_ = instObj.GetObject().transform;
    CharaButton = instObj.GetObject().GetComponent<ExButton>();
    instObj.GetObject().SetActive(true);

    // スキルアイコンの全パス取得
    Transform skillLayout = root_.Find(SKILL_PATH);
    // One entry per child of the skill layout, each pointing at that slot's PosSkill anchor, so
    // the slot count comes from the prefab.
    skillRoot_ = new Transform[skillLayout.childCount];
    for(int i = 0; i < skillRoot_.Length; i++) {
      Transform slot = skillLayout.GetChild(i);
      skillRoot_[i] = slot.Find(SKILL_NAME);
    }

    // アシストユニットアイコンの作成
    Transform assistUnitRoot = root_.Find(ASSIST_PATH);  
    assistIcon_ = assistUnitRoot.gameObject.AddComponent<MenuAssistCharacterIcon>();
    assistIcon_.Initialize();

    // Exposed so the owning plate can attach click and long-press listeners.
    AssistCharaButton = assistIcon_.GetButton();

    return ;
  } // MenuYaorozuPartyPlateUnit()


  // パラメータ設定
  public void SetParamData(MenuCharacterData member)
  {
    // パラメータの設定
    Param param = new Param();
    // The do/while(false) block lets a null member break out early, leaving the Param defaults of
    // dashes, an empty level and blank ability names.
    do {
      if(member == null)
        break;

      param.lvText_       = member.Data.Level.ToString();
      param.hpText_       = member.Status.Hp              .ToString();
      param.strengthText_ = member.Status.Strength        .ToString();
      param.hitText_      = member.Status.HitNum          .ToString();
      param.spText_       = member.Data.Sp                .ToString();

      for(int i = 0; i < param.abilityText_.Length; i++) {
        // AllAbilityData needs at least two entries, and a null entry keeps the blank name for
        // that position.
        AbilityData data = member.Data.AllAbilityData[i];
        if(data == null) continue;
        param.abilityText_[i] = data.Abbreviation;
      }
    } while(false);

    // キャラアイコンの設定
    SetCharaIcon(member);

    // スキルアイコンの設定
    for(int i = 0; i < skillRoot_.Length; i++) {
      // Icon, skills and texts are refreshed even for a null member, so an empty slot is reset to
      // its blank look.
      SetSkillIcon(member, i);
    }

    // パラメータの設定
    SetParamData(param);
    return ;
  } // SetParamData()


  // キャラアイコンの設定
  void SetCharaIcon(MenuCharacterData member)
  {
    // Every call adds another MenuCoroutineComponent to the icon object to run the async load.
    MenuCoroutineComponent comp = charaRoot_.gameObject.AddComponent<MenuCoroutineComponent>();
    comp.SetCoroutine(new MenuCoroutineFunc<Transform, MenuCharacterData>
      (
        SetCharaIcon, charaRoot_, member
      ) );
    return ;
  } // SetCharaIcon()


  // キャラアイコンの非同期読み込み
  IEnumerator SetCharaIcon(Transform trans, MenuCharacterData member)
  {
    // アイコンのクリア
    CharaIconUtility.ImageBundle image = new CharaIconUtility.ImageBundle(trans);
    // Hiding the images first keeps the previous character from showing while the new images load.
    image.charaImage_.color = Color.clear;
    image.frameImage_.color = Color.clear;

    // キャラの設定
    bool isUR = false;
    MenuImageHolderData chara; // キャラ
    MenuImageHolderData frame; // フレーム
    MenuImageHolderData plate; // プレート
    do {
      if(member != null) {
        chara = MenuCharacterData.GetCharacterImage(member.Data, MenuImageLoadType.Async);
        frame = MenuCharacterData.GetFrameImage(member.Data, MenuImageLoadType.Async);
        plate = MenuCharacterData.GetPlateImage(member.Data, MenuImageLoadType.Async);
        isUR = (member.Data.masterData_.character_.rarity_ == RarityValue.Type.UR);
        break;
      }
      // An empty slot gets no character or frame image, and the plate for rarity N.
      chara = new MenuImageHolderData();
      chara.SetImage(null);
      frame = new MenuImageHolderData();
      frame.SetImage(null);
      plate = Singleton<MenuImageManager>.Instance.GetIconCharaPlate(RarityValue.Type.N, MenuImageLoadType.Async);
    } while(false);
    // Waits until all three async loads report an image. If all three are already set, no frame is
    // spent waiting.
    if (!chara.IsSetImage || !frame.IsSetImage || !plate.IsSetImage)
    {
      yield return new WaitUntil(()
        => chara.IsSetImage && frame.IsSetImage && plate.IsSetImage);
    }

    // アイコンの設定
    CharaIconUtility.SetIcon(trans, chara.Image, frame.Image, plate.Image, isUR);

    // アイコンの再表示
    CharaIconUtility.ImageBundle defImg = CharaIconUtility.GetPrefabImageBundle();
    // Restores visibility with the colors taken from the icon prefab rather than plain white.
    image.charaImage_.color = defImg.charaImage_.color;
    image.frameImage_.color = defImg.frameImage_.color;

    yield return null;
  } // SetCharaIcon()


  // スキルアイコンの設定
  void SetSkillIcon(
    MenuCharacterData member,
    int index
  ) {
    Transform trans = skillRoot_[index];
    SkillCommandData data = null;
    do {
      if(member == null)
        break;
      // EquipCommand is indexed by skill slot, so it needs at least as many entries as there are
      // slots.
      data = member.Data.EquipCommand[index];
    } while(false);

    MenuCoroutineComponent comp = trans.gameObject.AddComponent<MenuCoroutineComponent>();
    comp.SetCoroutine(new MenuCoroutineFunc<Transform, SkillCommandData>
      (
        SetSkillIcon, trans, data
      ) );
    return ;
  } // SetSkillIcon()


  // スキルの名前の設定
  IEnumerator SetSkillIcon(Transform trans, SkillCommandData data)
  {
    // A null command yields the blank skill prefab from the shared cache.
    GameObject origin = pref_.GetSkill(data);
    if(trans.childCount > 0) {
      Transform child = trans.GetChild(0);
      // Removes the previously built button. Destroy takes effect at the end of the frame, so the
      // old child still exists briefly next to the new one.
      GameObject.Destroy(child.gameObject);
    }

    RectTransform rt = trans as RectTransform;
    MenuInstantiateObject instObj = new MenuInstantiateObject(
      rt,
      origin,
      origin.name,
      rt.sizeDelta
    );
    Transform btnRoot = instObj.GetObject().transform.GetChild(0);

    // スキルの設定
    Button btn = btnRoot.GetComponent<Button>();
    // The button only displays the skill here, so it is made non-interactive.
    btn.interactable = false;
    do {
      // With a null command, the blank prefab keeps the name and cost text it ships with.
      if(data == null)
        break;
      
      Transform layout = btnRoot.transform.Find("Normal/VerticalLayout");

      // スキル名の設定
      TextMeshProUGUI name_ = layout.Find("TextSkillName").GetComponent<TextMeshProUGUI>();

      // コストの設定
      TextMeshProUGUI cost = layout.Find("TextSpGroup/TextSpCost").GetComponent<TextMeshProUGUI>();

      name_.text           = SkillCommandData.SkillNameForSkillButton(data.Name);
      cost.text            = data.NeedPoint.ToString();
    } while(false);

    // レイキャストの除去
    Graphic[] graphics = trans.gameObject.GetComponentsInChildren<Graphic>();
    // Runs after the new button is built, so its graphics are included and taps pass through the
    // whole slot.
    foreach(Graphic graph in graphics) {
      graph.raycastTarget = false;
    }

    yield return null;
  } // SetSkillIcon()


  // 見だしパラメータの設定
  void SetParamData(MenuYaorozuPartyPlateUnit.Param param)
  {
    do {
      TextMeshProUGUI text = root_.Find("YaorozuIcon/LvCount").gameObject.GetComponent<TextMeshProUGUI>();
      text.text = param.lvText_;
    } while(false);
    do {
      TextMeshProUGUI text = root_.Find("Hp/Body/HpCount").gameObject.GetComponent<TextMeshProUGUI>();
      text.text = param.hpText_;
    } while(false);
    do {
      TextMeshProUGUI text = root_.Find("Sp/Body/SpCount").gameObject.GetComponent<TextMeshProUGUI>();
      text.text = param.spText_;
    } while(false);
    do {
      TextMeshProUGUI text = root_.Find("Atk/Body/AttackCount").gameObject.GetComponent<TextMeshProUGUI>();
      text.text = param.strengthText_;
    } while(false);        
    do {
      TextMeshProUGUI text = root_.Find("Hit/Body/HitCount").gameObject.GetComponent<TextMeshProUGUI>();
      text.text = param.hitText_;
    } while(false);

    for(int i = 0; i < param.abilityText_.Length; i++) {
      // For i = 0 and 1, this looks up AbilityName00 and AbilityName01.
      TextMeshProUGUI text = root_.Find(ABILITY_PATH + i.ToString() )
        .gameObject.GetComponent<TextMeshProUGUI>();
      text.text = param.abilityText_[i];
    }

    return ;
  } // SetParamData()


  // アシストキャラ情報の設定
  public void SetAssistCharacterData(MenuAssistCharacterData assist)
  {
    // nullの場合は0入力でNone画像が表示される
    int id = (assist == null) ? 0 : assist.Data.MasterData.Id;
    assistIcon_.SetCharaIcon(id);
    return ;
  } // SetAssistCharacterData()


  // えお呂ずパラメータを一括で扱うクラス
  class Param
  {
    public string lvText_;
    public string hpText_;
    public string spText_;
    public string hitText_;
    public string strengthText_;
    public string[] abilityText_;

    public Param()
    {
      abilityText_ = new string[2];
      lvText_        = string.Empty;
      // Dashes are what an empty slot shows for each status, while the level text stays empty.
      hpText_        = "------";
      spText_        = "------";
      hitText_       = "------";
      strengthText_  = "------";
      for(int i = 0; i < abilityText_.Length; i++) {
        abilityText_[i] = MixedTextMasterData.GetValue("MenuBlankAbility");
      }
    } // Param()
  }


  // パス
  const string CHARA_PATH   = "YaorozuIcon/PosCharaIcon";
  const string CHARA_NAME   = "CharaIcon";
  const string SKILL_PATH   = "Skill/Layout";
  const string SKILL_NAME   = "PosSkill";
  const string ASSIST_PATH  = "AssistUnit/PossAssistCharaIcon";
  const string ABILITY_PATH = "Ability/Body/AbilityName0";


  // 外部参照
  readonly MenuYaorozuPartySkillButton pref_;


  // 各オブジェクト
  Transform root_;
  Transform charaRoot_;
  /// <summary>
  /// One anchor per skill slot, filled in the constructor.
  /// </summary>
  Transform[] skillRoot_;
  MenuAssistCharacterIcon assistIcon_;
}
