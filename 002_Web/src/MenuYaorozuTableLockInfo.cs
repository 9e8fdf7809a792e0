/*
 * Builds the lock and favorite overlay on a thumbnail. The favorite mark is shown when the
 * character is marked as a favorite, and the lock mark is created hidden.
 */
using UnityEngine;


/// <summary>
/// 鍵情報
/// </summary>
public class MenuYaorozuTableLockInfo : MenuYaorozuTableInfo
{
  // コンストラクタ
  public MenuYaorozuTableLockInfo(
    Transform parent,
    MenuYaorozuInfo yaorozuInfo
  ) : base(parent, yaorozuInfo) { }

  /// <summary>
  /// オブジェクト生成
  /// </summary>
  public void CreateObject(Vector2 size)
  {
    GameObject gameObject = base.CreateObject(
      lockOrg_.I, 
      "Lock", 
      size
    );
    fav_  = gameObject.transform.Find("Layout/Fav").gameObject;
    lock_ = gameObject.transform.Find("Layout/Lock").gameObject;
    lock_.SetActive(false);
    SetFavorite();
  }

  /// <summary>
  /// 表示要素をお気に入りに合わせて更新
  /// </summary>
  public void SetFavorite()
  {
    // Needs CreateObject to have run first, since fav_ is found there.
    fav_.SetActive(YaorozuInfo.CharacterData.Favorite);
  }

  GameObject lock_;
  GameObject fav_;

  starling.CachedGameObject lockOrg_ = new starling.CachedGameObject("UI/ListBox/Mark/LockFav");
}
