/*
 * Component on a thumbnail that owns its sort, mode and lock overlays and refreshes all three
 * together.
 */
using UnityEngine;


/// <summary>
/// MenuYaorozuTableInfoクラスの管理クラス
/// </summary>
public class MenuYaorozuTableInfoControl : MonoBehaviour
{
  /// <summary>
  /// サムネイル左上に表示される各情報
  /// </summary>
  public void Initlalize(MenuYaorozuInfo info)
  {
    // All three share this object's transform as parent. Their CreateObject methods must run
    // before SetInfo, because the refresh methods use the objects those methods create.
    sort_ = new MenuYaorozuTableSortInfo(transform, info);
    mode_ = new MenuYaorozuTableModeInfo(transform, info);
    lock_ = new MenuYaorozuTableLockInfo(transform, info);
  }

  /// <summary>
  /// 引数に渡したsortTypeに応じて表示させる情報を変える
  /// </summary>
  public void SetInfo(MenuProperty.SortType sortType)
  {
    // サムネイル生成に使ったものと同じsortTypeを指定すること
    GetSortInfo().SetInfo(sortType);
    // Mode and lock do not depend on the sort type; they are refreshed from the character data.
    GetModeInfo().SetMode();
    GetLockInfo().SetFavorite();
  }

  /// <summary>
  /// ソート情報の取得
  /// </summary>
  public MenuYaorozuTableSortInfo GetSortInfo()
  {
    return sort_;
  }

  /// <summary>
  /// モードの取得
  /// </summary>
  public MenuYaorozuTableModeInfo GetModeInfo()
  {
    return mode_;
  }

  /// <summary>
  /// ロック情報の取得
  /// </summary>
  public MenuYaorozuTableLockInfo GetLockInfo()
  {
    return lock_;
  }

  MenuYaorozuTableSortInfo sort_;
  MenuYaorozuTableModeInfo mode_;
  MenuYaorozuTableLockInfo lock_;
}
