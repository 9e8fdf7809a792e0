/*
 * Builds one member slot for the multiplayer screen. The constructor clones the cached member
 * prefab at the parent's size, clones the shared character icon prefab into the PosCharaIcon spot
 * with taps turned off, and clones a colored name prefab chosen by player number into
 * PosMapPlayerName. Setup then fills in the name, the own-player mark and the icon sprites. Both
 * static loaders map player numbers 1, 2 and 3 to green, blue and pink, and any other number to
 * yellow.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using starling;

//! マルチプレイ用のメンバー
public class MenuMultiPlayMember
{
  private MenuInstantiateObject instObj_;
  private MenuInstantiateObject iconObj_;
  private TextMeshProUGUI nameText_;

  private CachedGameObject cacheObj_ = new CachedGameObject("UI/BattleSelect/Parts/MultiMember");

  public MenuMultiPlayMember(Transform parent, int no)
  {
    // ベース
    var parentRt = parent as RectTransform;
    // The parent must be a RectTransform, because the result of the as-cast is used for its
    // sizeDelta without a check.
    instObj_ = new MenuInstantiateObject(
      parentRt,
      cacheObj_.I,
      "MultiMember",
      parentRt.sizeDelta);

    var root = instObj_.GetObject().transform;

    // アイコン
    var iconPosRt = root.Find("PosCharaIcon") as RectTransform;
    // The icon clone takes the size of its PosCharaIcon spot, which is also read as a
    // RectTransform.
    iconObj_ = new MenuInstantiateObject(
      iconPosRt,
      CharaIconUtility.IconPrefab,
      "CharaIcon",
      iconPosRt.sizeDelta);

    // ボタンはタップさせない
    CharaIconUtility.SetInteractableWithoutDisabled(iconObj_.GetObject().transform, false); // 画像を反映しないと反映されない為

    // 名前
    var namePref = LoadMultiNamePrefab(no);
    var nameObj = MenuInstantiateObject.Instantiate(root.Find("PosMapPlayerName"), namePref, "PlayerNameColor");
    // The name text is taken from the first child of the cloned name prefab.
    nameText_ = nameObj.transform.GetChild(0).GetComponent<TextMeshProUGUI>();
  }

  public void SetActive(bool isActive)
  {
    instObj_.GetObject().SetActive(isActive);
  }

  public void Setup(Sprite icon, Sprite frame, Sprite plate, bool isUR, string name, bool isMySelf)
  {
    // 名前
    string tmp = name;
    // Names longer than 6 characters keep the first 5 plus an ellipsis, so "ABCDEFG" becomes
    // "ABCDE…"; a name of exactly 6 characters is shown whole.
    if (tmp.Length > 6)
    {
      tmp = tmp.Remove(5, tmp.Length - 5); // 6文字を超える場合は5文字＋"…"で
      tmp += "…";
    }
    nameText_.text = tmp;

    // プレイヤーマーク
    var go = instObj_.GetObject().transform.Find("PrayerMark").gameObject;
    go.SetActive(isMySelf);

    // アイコン
    CharaIconUtility.SetIcon(iconObj_.GetObject().transform, icon, frame, plate, isUR);
  }

  /// <summary>
  /// Player 1 gets green, 2 blue, 3 pink, and 0, 4 or any other number yellow.
  /// </summary>
  public static GameObject LoadMultiNamePrefab(int playerNo)
  {
    GameObject pref;
    switch (playerNo)
    {
      case 1:
        pref = ResourceLoader.Load<GameObject>("UI/Map/PlayerName/MapPlayeNameGreen", ResourceLoader.DataFolder.Root);
        break;
      case 2:
        pref = ResourceLoader.Load<GameObject>("UI/Map/PlayerName/MapPlayeNameBlue", ResourceLoader.DataFolder.Root);
        break;
      case 3:
        pref = ResourceLoader.Load<GameObject>("UI/Map/PlayerName/MapPlayeNamePink", ResourceLoader.DataFolder.Root);
        break;
      default:
        pref = ResourceLoader.Load<GameObject>("UI/Map/PlayerName/MapPlayeNameYellow", ResourceLoader.DataFolder.Root);
        break;
    }

    return pref;
  }

  /// <summary>
  /// Uses the same color mapping as LoadMultiNamePrefab, but loads the player-list name prefabs.
  /// </summary>
  public static GameObject LoadMultiNamePrefabForChat(int playerNo)
  {
    GameObject pref;
    switch (playerNo)
    {
      case 1:
        pref = ResourceLoader.Load<GameObject>("UI/Map/MapPlayerList/PlayerListName/PlayerListNameGreen", ResourceLoader.DataFolder.Root);
        break;
      case 2:
        pref = ResourceLoader.Load<GameObject>("UI/Map/MapPlayerList/PlayerListName/PlayerListNameBlue", ResourceLoader.DataFolder.Root);
        break;
      case 3:
        pref = ResourceLoader.Load<GameObject>("UI/Map/MapPlayerList/PlayerListName/PlayerListNamePink", ResourceLoader.DataFolder.Root);
        break;
      default:
        pref = ResourceLoader.Load<GameObject>("UI/Map/MapPlayerList/PlayerListName/PlayerListNameYellow", ResourceLoader.DataFolder.Root);
        break;
    }

    return pref;
  }
}
