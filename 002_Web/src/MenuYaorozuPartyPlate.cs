/*
 * Builds a pair of party plates from one prefab and fills each with per-slot units. The front
 * plate is visible, and the back one starts hidden a plate width to its right. Callers swap the
 * two with SwitchFrontToBack, then refill them through SetupFrontPlate or SetupBackPlate, each of
 * which reactivates the plate it fills. Taps on a unit's character or assist button only record
 * state in SelectIndex, IsLongTap and IsAssistCharacter, which callers read and reset with
 * ClearSelectIndex.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Web;


public class MenuYaorozuPartyPlate
{
  public GameObject FrontPlate { get; private set; }
  public GameObject BackPlate { get; private set; }
  public int SelectIndex { get; private set; } // 選択カードのプレート内上位置
  public bool IsLongTap { get; private set; } // 長押しかどうか
  public bool IsAssistCharacter { get; private set; } // アシストキャラを押下したかどうか
  public float Width { get; private set; } // 横幅
  public MenuYaorozuPartyPlateUnit[] FrontUnit { get; private set; }
  public MenuYaorozuPartyPlateUnit[] BackUnit { get; private set; }


  // コンストラクタ
  public MenuYaorozuPartyPlate(Transform root)
  {
    GameObject original = ResourceLoader.Load<GameObject>(PATH, ResourceLoader.DataFolder.Root);

    // 要素の作成
    FrontPlate = MenuInstantiateObject.Instantiate(root, original, PLATE_A);

    // レイキャストターゲットを一斉に切る
    foreach(Graphic graphic in FrontPlate.GetComponentsInChildren<Graphic>()) {
      // Runs before the units are built, so the icons they instantiate afterwards keep their own
      // raycast targets.
      graphic.raycastTarget = false;
    }
    // Has to exist before InstantiateIconObject, which hands it to every unit it creates.
    pref_ = new MenuYaorozuPartySkillButton();

    // ユニットの作成
    Transform leftRoot = FrontPlate.transform.GetChild(0);
    FrontUnit = InstantiateIconObject(leftRoot);

    // 隣り合ってるプレートとの横幅を計算
    RectTransform rt = leftRoot as RectTransform;
    // Spacing between the two plates: for a left root 600 units wide, Width is 600 + 100 = 700,
    // and the back plate is placed at x = 700.
    Width = rt.rect.width + DEF_SPACE;

    // 右側
    BackPlate = MenuInstantiateObject.Instantiate(root, original, PLATE_B);
    BackPlate.transform.localPosition = new Vector3(Width, 0, 0);
    // Starts hidden; SetupBackPlate activates it.
    BackPlate.SetActive(false);

    // レイキャストターゲットを一斉に切る
    foreach(Graphic graphic in BackPlate.GetComponentsInChildren<Graphic>()) {
      graphic.raycastTarget = false;
    }
    Transform rightRoot = BackPlate.transform.GetChild(0);
    BackUnit = InstantiateIconObject(rightRoot);

    ClearSelectIndex();
    IsAssistCharacter = false;

    return ;
  } // MenuYaorozuPartyPlate()


  // 表示要素をバックグラウンドに送る
  public void SwitchFrontToBack()
  {
    // Only the outgoing front is hidden. The old back keeps its active state until SetupFrontPlate
    // activates it.
    FrontPlate.SetActive(false);
    GameObject plate = FrontPlate;
    FrontPlate = BackPlate;
    BackPlate = plate;

    MenuYaorozuPartyPlateUnit[] unit = FrontUnit;
    FrontUnit = BackUnit;
    BackUnit = unit;

    return ;
  } // SwitchFrontToBack()


  // 表示プレートの設定
  public void SetupFrontPlate(MenuCharacterData[] members, MenuAssistCharacterData[] assistMembers)
  {
    FrontPlate.SetActive(true);
    SetYaorozuData
    (
      FrontUnit,
      members
    );
    SetAssistCharacterData(FrontUnit, assistMembers);
    return ;
  } // SetupFrontPlate()


  // 裏面プレートの設定
  public void SetupBackPlate(MenuCharacterData[] members, MenuAssistCharacterData[] assistMembers)
  {
    BackPlate.SetActive(true);
    SetYaorozuData
    (
      BackUnit,
      members
    );
    SetAssistCharacterData(BackUnit, assistMembers);
    return ;
  } // SetupBackPlate()


  // ユニットデータの設定
  void SetYaorozuData(MenuYaorozuPartyPlateUnit[] plates, MenuCharacterData[] members)
  {
    // Both arrays must hold at least YaorozuEnd entries. The plates array is sized from the child
    // count of the plate's first child.
    for(int i = 0; i < (int)PartyData.Index.YaorozuEnd; i++) {
      plates[i].SetParamData(members[i]);
    }
    return ;
  }


  // アシストキャラユニットデータの設定
  private void SetAssistCharacterData(
    MenuYaorozuPartyPlateUnit[] plates, 
    MenuAssistCharacterData[] assistMembers
  )
  {
    for (int i = 0; i < (int)PartyData.Index.YaorozuEnd; i++) {
      plates[i].SetAssistCharacterData(assistMembers[i]);
    }
  } // SetAssistCharacterData


  // 選択情報のクリア
  public void ClearSelectIndex()
  {
    // -1 means nothing is selected; the click callbacks overwrite it with a slot index counted
    // from 0.
    SelectIndex = -1;
    IsLongTap = false;
    IsAssistCharacter = false;

    return ;
  } // ClearSelectIndex()


  // アイコンオブジェクトの作成
  MenuYaorozuPartyPlateUnit[] InstantiateIconObject(
    Transform root
  )
  {
    MenuYaorozuPartyPlateUnit[] plates = new MenuYaorozuPartyPlateUnit[root.childCount];
    for(int i = 0; i < plates.Length; i++) {
      // Copied on each iteration so every listener captures its own slot index. Capturing the
      // shared loop variable would leave every listener seeing plates.Length.
      int index = i;
      // Each child of root is a slot whose first child holds the unit's layout.
      Transform parent = root.transform.GetChild(i).GetChild(0);
      MenuYaorozuPartyPlateUnit unit = new MenuYaorozuPartyPlateUnit(parent, pref_);

      // 押されたユニットの方向を判別
      unit.CharaButton.onClick.AddListener( () => 
      {
        YaorozuIconClickCallback(index, false);
      } );
      unit.CharaButton.OnLongPress.AddListener( () => 
      {
        YaorozuIconClickCallback(index, true);
      } );

      // アシストキャラ用
      unit.AssistCharaButton.onClick.AddListener( () =>
      {
        AssistCharacterIconClickCallback(index, false);
      } );
      unit.AssistCharaButton.OnLongPress.AddListener( () => 
      {
        AssistCharacterIconClickCallback(index, true);
      } );

      plates[i] = unit;
    }
    return plates;
  } // InstantiateIconObject()


  // アイコン押下時のコールバック
  void YaorozuIconClickCallback(int index, bool isLongTap)
  {
    // Overwrites any earlier selection, so the last tap wins until ClearSelectIndex runs.
    SelectIndex = index;
    IsLongTap = isLongTap;
    IsAssistCharacter = false;
    return ;
  } // YaorozuIconClickCallback()


  void AssistCharacterIconClickCallback(int index, bool isLongTap)
  {
    SelectIndex = index;
    IsLongTap = isLongTap;
    IsAssistCharacter = true;
    return ;
  } // AssistCharacterIconClickCallback


  // 定数
  const string PATH = "UI/BattleFormation/Parts/Unit";
  const string PLATE_A = "Unit00";
  const string PLATE_B = "Unit01";
  const float DEF_SPACE = 100f;


  // 外部参照用
  MenuYaorozuPartySkillButton pref_;
}
