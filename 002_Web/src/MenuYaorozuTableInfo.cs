/*
 * Base for the small overlays shown on a character thumbnail. Each overlay holds the character's
 * info and builds its object under the shared parent through CreateObject. That method
 * instantiates the prefab at the given size, activates it and turns off raycasts on all its
 * graphics so the overlay does not catch taps.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


/// <summary>
/// えお呂ず専用の情報管理クラス
/// </summary>
public abstract class MenuYaorozuTableInfo
{
  // コンストラクタ
  public MenuYaorozuTableInfo(
    Transform parent,
    MenuYaorozuInfo yaorozuInfo
  )
  {
    parent_ = parent;
    YaorozuInfo = yaorozuInfo;
  }

  // 表示するえお呂ずの取得
  public MenuYaorozuInfo YaorozuInfo { get; private set; }

  /// <summary>
  /// 親Transformの引継ぎの元PrefabとSizeが必要
  /// </summary>
  protected GameObject CreateObject(GameObject origin, string name, Vector2 size)
  {
    MenuInstantiateObject menuInstantiateObject = new MenuInstantiateObject(
      parent_,
      origin,
      name,
      size
    );

    GameObject gameObject = menuInstantiateObject.GetObject();
    gameObject.SetActive(true);
    // レイキャスト消す
    Graphic[] graphics = gameObject.GetComponentsInChildren<Graphic>();
    foreach (Graphic graph in graphics)
    {
      graph.raycastTarget = false;
    }

    return gameObject;
  }

  Transform parent_;
}
