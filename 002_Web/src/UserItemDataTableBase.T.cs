/*
 * Generic base for stacked items kept in a dictionary keyed by ID, with each entry's count read
 * and written through GetStockNumOf and SetStockNumOf. Adding to a held ID updates its count.
 * Adding to an unknown ID asks LoadItem for a new entry and stores it only if one comes back.
 * Counts are clamped to 0..MaxOwnableNum on every add and subtract. Subtracting never deletes an
 * entry, so an ID can remain in the table with a count of 0.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// アイテム所持テーブル.
/// </summary>
public abstract class UserItemDataTableBase<T> : UserItemDataTableBase where T : class
{
    //-------------------------------------------------------------------------
    // プロパティ
    //-------------------------------------------------------------------------

    /// <summary>
    /// データテーブル.
    /// </summary>
    protected Dictionary<int, T> Table { get; private set; }


    //-------------------------------------------------------------------------
    // コンストラクタ
    //-------------------------------------------------------------------------

    public UserItemDataTableBase(UserPossessionData possessions) : base(possessions)
    {
        Table = new Dictionary<int, T>();
    }


    //-------------------------------------------------------------------------
    // パブリックメソッド
    //-------------------------------------------------------------------------

    /// <summary>
    /// アイテムを返す.
    /// </summary>
    /// <param name="id">個別の場合はユニークID, スタックの場合はマスタID.</param>
    public virtual T GetItemOrDefault(int id)
    {
        return Table.GetValueOrDefault(id);
    }

    public virtual IEnumerable<T> Values
    {
        get
        {
            return Table.Values;
        }
    }

    public override int GetStockNum(int id)
    {
        var item = GetItemOrDefault(id);
        // Missing IDs count as 0 without calling the subclass.
        return (item == null) ? 0 : GetStockNumOf(item);
    }

    /// <summary>
    /// エンティティサブクラスのスタック数を取得する.
    /// </summary>
    protected abstract int GetStockNumOf(T item);

    protected abstract void SetStockNumOf(T item, int num);

    public override void Clear()
    {
        Table.Clear();
    }

    protected override void AddItemImpl(int id, int num, object option)
    {
        var item = GetItemOrDefault(id);

        int maxOwnableNum = MaxOwnableNum(id);

        if (item != null)
        {
            //持っていたら加算
            SetStockNumOf(item, Mathf.Clamp(GetStockNumOf(item) + num, 0, maxOwnableNum));
        }
        else
        {
            // An ID that LoadItem cannot resolve is skipped; AddItem then reports false because
            // the stock stays 0.
            item = LoadItem(id);
            if (item != null)
            {
                // The count is set before Table.Add, so LoadItem sees the table without the new
                // entry. Adding 0 still creates an entry with a count of 0.
                SetStockNumOf(item, Mathf.Clamp(num, 0, maxOwnableNum));
                Table.Add(id, item);
            }
        }
    }

    protected override void SubItemImpl(int id, int num, object option)
    {
        T item = GetItemOrDefault(id);
        if (item != null)
        {
            int maxOwnableNum = MaxOwnableNum(id);
            // Holding 3 and subtracting 5 leaves 0 and keeps the entry; the clamp also trims any
            // count above the ownable maximum.
            SetStockNumOf(item, Mathf.Clamp(GetStockNumOf(item) - num, 0, maxOwnableNum));
        }
    }

    public override bool RemoveItem(int id)
    {
        // Deletes the entry whatever its count; returns false when the ID is absent.
        return Table.Remove(id);
    }

    /// <summary>
    /// アイテムを読み込む.
    /// </summary>
    protected abstract T LoadItem(int id);
}
