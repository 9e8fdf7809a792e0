/*
 * Shows one value tied to the current sort order on a thumbnail, either as a status icon with a
 * number or as a plain sentence. CreateObject instantiates both overlays and the status icon once.
 * SetInfo then picks which overlay is visible for the given sort type and fills it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


/// <summary>
/// テーブル表示用クラス
/// </summary>
public class MenuYaorozuTableSortInfo : MenuYaorozuTableInfo
{
  // コンストラクタ
  public MenuYaorozuTableSortInfo(
    Transform parent,
    MenuYaorozuInfo yaorozuInfo
  ) : base(parent, yaorozuInfo) { }

  public void CreateObject(Vector2 size)
  {
    // ステータス系は画像とテキスト
    // フリー文字列はテキストのみ

    iconText_ = base.CreateObject(cacheIconText_.I, "SortIconText", size);
    // Both overlays are built up front, so switching sort types only toggles visibility.
    text_ = base.CreateObject(cacheText_.I, "SortText", size);

    // アイコン系のテキスト
    numeric_ = (iconText_.transform.Find("Layout/Text")).GetComponent<TextMeshProUGUI>();
    // 文字系のテキスト
    sentence_ = (text_.transform.Find("Layout/Text")).GetComponent<TextMeshProUGUI>();

    // ステータス系のアイコン画像
    // ステータス系の場合必ず見出しが２割、ステータスが８割なのでPosから計算して生成する
    RectTransform prefabRt = numeric_.transform.Find("PosStatusIcon") as RectTransform;

    // The status icon is instantiated under the PosStatusIcon anchor inside the number's text and
    // sized to that anchor.
    MenuInstantiateObject menuInstantiateObject = new MenuInstantiateObject(
      prefabRt,
      cacheIcon_.I,
      "StatusIcon",
      prefabRt.sizeDelta
    );
    statusIcon_ = menuInstantiateObject.GetObject().transform.Find("Icon").GetComponent<Image>();
  }

  /// <summary>
  /// ソート情報のセットアップ
  /// </summary>
  public void SetInfo(MenuProperty.SortType type)
  {
    // Sort types that are not listed leave both overlays as they were.
    switch(type) {

    // えお呂ず情報：ステータス情報系
    case MenuProperty.SortType.Element: {
      // Element, Rarity, Level and New all show the level with the IconLV icon.
      SetInfo("IconLV", YaorozuInfo.CharacterData.Data.Level);
      break;
    }
    // えお呂ず情報：ステータス情報系
    case MenuProperty.SortType.Rarity: {
      SetInfo("IconLV", YaorozuInfo.CharacterData.Data.Level);
      break;
    }
    // えお呂ず情報：ステータス情報系
    case MenuProperty.SortType.Level: {
      SetInfo("IconLV", YaorozuInfo.CharacterData.Data.Level);
			break;
    }
    // えお呂ず情報：ステータス情報系
    case MenuProperty.SortType.NativeHp: {
      // The Native cases read their values from YaorozuStatus and pair each with its own icon
      // name.
      SetInfo("IconHP", YaorozuInfo.CharacterData.Status.YaorozuStatus.Hp);
      break;
    }
    // えお呂ず情報：ステータス情報系
    case MenuProperty.SortType.NativeSp: {
      SetInfo("IconSP", YaorozuInfo.CharacterData.Status.YaorozuStatus.Sp);
      break;
    }
    // えお呂ず情報：ステータス情報系
    case MenuProperty.SortType.NativeHit: {
      SetInfo("IconHit", YaorozuInfo.CharacterData.Status.YaorozuStatus.HitNum);
      break;
    }

    // 種族の場合は文字列
    case MenuProperty.SortType.Tribe:
    {
      // Tribe is the only case shown as a sentence.
      SetInfo(FixedSentenceUtility.GetTribeSentence(YaorozuInfo.CharacterData.Data.Tribe));
      break;
    }

    // えお呂ず情報：ステータス情報系
    case MenuProperty.SortType.NativeStrength: {
      SetInfo("IconAtk", YaorozuInfo.CharacterData.Status.YaorozuStatus.Strength);
      break;
    }
    case MenuProperty.SortType.New: {
      SetInfo("IconLV", YaorozuInfo.CharacterData.Data.Level);
      break;
    }

    default:
			break;
    }
    return ;
  } // SetInfo()


  /// <summary>
  /// 画像と数値を使う場合
  /// </summary>
  private void SetInfo(string iconName, int num)
  {
    // Only one of the two overlays is visible at a time; the string overload does the reverse.
    iconText_.SetActive(true);
    text_.SetActive(false);

    // 画像の取得
    MenuImageHolderData image = Singleton<MenuImageManager>.Instance.GetIconStatus(iconName, MenuImageLoadType.Sync);
    // Requested with the synchronous load type, and the sprite is assigned straight away without
    // waiting on IsSetImage.
    statusIcon_.sprite = image.Image;

    // 数値の取得
    numeric_.text = num.ToString();
  }


  /// <summary>
  /// 文字系の場合
  /// </summary>
  private void SetInfo(string str)
  {
    iconText_.SetActive(false);
    text_.SetActive(true);
    sentence_.text = str.ToString();
  }


  starling.CachedGameObject cacheIconText_ = new starling.CachedGameObject("UI/ListBox/Mark/SortIconText");
  starling.CachedGameObject cacheText_     = new starling.CachedGameObject("UI/ListBox/Mark/SortText");
  starling.CachedGameObject cacheIcon_     = new starling.CachedGameObject("UI/_Common/Icon/StatusIcon");

  // オブジェクト
  GameObject iconText_;    // アイコンと数値を表示するオブジェクト
  GameObject text_;        // 文字列を表示するオブジェクト

  // アイコンと数値
  Image statusIcon_;
  TextMeshProUGUI numeric_;

  // 文字列
  TextMeshProUGUI sentence_;
}
