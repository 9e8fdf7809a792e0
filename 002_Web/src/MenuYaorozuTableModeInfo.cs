/*
 * Shows on a character's thumbnail, as text, whether the character is sortied or in a party. The
 * message comes from the mixed text master data.
 */
using UnityEngine;
using TMPro;


/// <summary>
/// 編成中か出撃中かの表示
/// </summary>
public class MenuYaorozuTableModeInfo : MenuYaorozuTableInfo
{
  // コンストラクタ
  public MenuYaorozuTableModeInfo(
    Transform parent,
    MenuYaorozuInfo yaorozuInfo
  ) : base(parent, yaorozuInfo)
  {
    object_ = null;
  }

  public void CreateObject(Vector2 size)
  {
    object_ = base.CreateObject(modeOrg_.I, "Mode", size);
    mode_ = object_.transform.Find("Text").GetComponent<TextMeshProUGUI>();
    SetMode();
  }

  // モード文字列を生成
  public void SetMode()
  {
    PlayerData player = Singleton<LoadUserData>.Instance.Data.Player;

    do {
      // 出撃中の場合
      if(YaorozuInfo.CharacterData.InSally) {
        // Being sortied is checked first, so it wins over party membership. When neither holds,
        // the text is left as it was.
        mode_.text = MixedTextMasterData.GetValue(MODE_STRINGID_0);
        break;
      }

      // パーティにいる場合
      if(YaorozuInfo.CharacterData.InParty) {
        mode_.text = MixedTextMasterData.GetValue(MODE_STRINGID_1);
        break;
      }
    } while(false);

    return ;
  } // SetMode()

  /// <summary>
  /// 表示切り替え
  /// </summary>
  public void SetActive(bool isActive)
  {
    // Lets callers toggle visibility before CreateObject has run without a null reference.
    if(object_ == null) {
      return ;
    }
    object_.SetActive(isActive);

    return ;
  }

  const string MODE_STRINGID_0 = "MenuMessageInSally";
  const string MODE_STRINGID_1 = "MenuMessageInParty";

  starling.CachedGameObject modeOrg_ = new starling.CachedGameObject("UI/ListBox/Mark/Mode");

  GameObject object_;
  TextMeshProUGUI mode_;
}
