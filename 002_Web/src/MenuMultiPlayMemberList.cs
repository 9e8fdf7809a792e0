/*
 * Keeps the multiplayer members in an ordered list keyed by monobit id, with one lock guarding
 * each access. Add ignores an id that is already present, Replace reorders the list to a given id
 * sequence, and GetByIndex and FindIndex follow the current order.
 */
using System.Collections.Generic;
using UnityEngine;

//! マルチプレイ用のメンバーリスト
public class MenuMultiPlayMemberList
{
  // メンバー情報
  private List<MenuMultiPlayMemberData> dataList_;

  // ミューテックス
  private object mutex_;

  public MenuMultiPlayMemberList()
  {
    dataList_ = new List<MenuMultiPlayMemberData>();
    mutex_ = new object();
  }

  public int Count { get { return dataList_.Count; } }

  /// <summary>
  /// データを追加
  /// </summary>
  /// <param name="masterId"></param>
  /// <param name="monobitId"></param>
  /// <param name="playerName"></param>
  /// <returns></returns>
  public bool Add(int masterId, int monobitId, string playerName)
  {
    bool result = false;
    lock (mutex_)
    {
      // A duplicate id returns false and keeps the first entry's name and master id.
      if (!dataList_.Exists(item => item.MonobitId == monobitId))
      {
        var add = new MenuMultiPlayMemberData(masterId, monobitId, playerName);
        dataList_.Add(add);
        result = true;
      }
    }
    return result;
  }

  public MenuMultiPlayMemberData GetByMonobitId(int monobitId)
  {
    MenuMultiPlayMemberData ret = null;
    lock (mutex_)
    {
      ret = dataList_.Find(item => item.MonobitId == monobitId);
    }
    return ret;
  }

  public MenuMultiPlayMemberData GetByIndex(int index)
  {
    MenuMultiPlayMemberData ret = null;
    lock (mutex_)
    {
      // An index outside 0 to Count-1 throws from the list indexer.
      ret = dataList_[index];
    }
    return ret;
  }

  /// <summary>
  /// データを削除
  /// </summary>
  /// <param name="data"></param>
  public void Remove(MenuMultiPlayMemberData data)
  {
    lock (mutex_)
    {
      dataList_.Remove(data);
    }
  }

  /// <summary>
  /// 含まれている monobitId を渡した配列の順に並び替える
  /// </summary>
  /// <param name="sortIds"></param>
  public void Replace(int[] sortIds)
  {
    lock (mutex_)
    {
      var newList = new List<MenuMultiPlayMemberData>();
      // Entries whose id is not in sortIds are dropped, and ids without an entry are skipped; a
      // repeated id keeps its first position because the entry leaves the old list once it moves.
      // For [A=1,B=2,C=3] and {3,1,9,1} the result is [C,A], and B is gone.
      foreach (int id in sortIds)
      {
        var data = dataList_.Find(item => item.MonobitId == id);
        if (data == null)
        {
          continue;
        }

        dataList_.Remove(data);
        newList.Add(data);
      }
      dataList_ = newList;
    }
  }

  /// <summary>
  /// 指定された monobitId が何番目のオブジェクトなのか
  /// </summary>
  /// <param name="monobitId"></param>
  /// <returns></returns>
  public int FindIndex(int monobitId)
  {
    int index = 0;
    lock (mutex_)
    {
      // Returns -1 when the id is absent.
      index = dataList_.FindIndex(item => item.MonobitId == monobitId);
    }
    return index;
  }
}
