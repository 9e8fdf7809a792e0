/*
 * Defines the common contract for every possession table. Subclasses supply storage through
 * GetStockNum, AddItemImpl, SubItemImpl, RemoveItem and Clear, plus validation, item data loading
 * and reward entries. AddItem is the public entry point and chooses the add or subtract path by
 * the sign of the amount. The limit methods default to int.MaxValue until a subclass narrows them.
 * Each table keeps a reference to the UserPossessionData that owns it.
 */
using UnityEngine;
using System.Diagnostics;

public abstract class UserItemDataTableBase
{
    //-------------------------------------------------------------------------
    // プロパティ
    //-------------------------------------------------------------------------

    protected UserPossessionData Possessions { get; private set; }


    //-------------------------------------------------------------------------
    // コンストラクタ
    //-------------------------------------------------------------------------

    public UserItemDataTableBase(UserPossessionData possessions)
    {
        Possessions = possessions;
    }


    //-------------------------------------------------------------------------
    // パブリックメソッド
    //-------------------------------------------------------------------------

    /// <summary>
    /// 所持数を返す.
    /// </summary>
    public int GetDisplayStockNum(int id)
    {
        // A stock of 1200 with a display limit of 999 shows 999; a negative stock shows 0.
        return Mathf.Clamp(GetStockNum(id), 0, MaxDisplayNum(id));
    }

    public bool AddItem(int id, int num, object option = null)
    {
        // Holds the stock before the change so the result can report whether anything happened.
        int shortage = GetStockNum(id);

        if (num < 0)
        {
            // Negative amounts are passed on as positive, e.g. AddItem(id, -5) calls
            // SubItemImpl(id, 5).
            SubItemImpl(id, -num, option);
        }
        else
        {
            AddItemImpl(id, num, option);
        }

        int cur = GetStockNum(id);
        // Returns true only when the stock differs afterward. Adding 10 at a cap already reached,
        // or subtracting from 0, returns false.
        return shortage != cur;
    }

    /// <summary>
    /// アイテムの最大所持数を返す.
    /// </summary>
    public virtual int MaxOwnableNum(int id)
    {
        return int.MaxValue;
    }

    /// <summary>
    /// アイテムの最大表示数を返す.
    /// </summary>
    public virtual int MaxDisplayNum(int id)
    {
        return int.MaxValue;
    }

    /// <summary>
    /// アイテムが最大所持数かどうかを返す.
    /// </summary>
    public virtual bool IsItemMaxNum(int id)
    {
        // With the default int.MaxValue limit this is true only when the stock equals
        // int.MaxValue.
        return GetStockNum(id) >= MaxOwnableNum(id);
    }

    //-------------------------------------------------------------------------
    // プロテクテッドメソッド
    //-------------------------------------------------------------------------

    public abstract int GetStockNum(int id);

    public abstract bool RemoveItem(int id);

    public abstract void Clear();

    protected abstract void AddItemImpl(int id, int num, object option);

    protected abstract void SubItemImpl(int id, int num, object option);

    [Conditional("FALSE")]
    public void ADD_WEB_REWARD(RewardTableMasterData master, Web.Reward.How how, ref Web.Reward reward)
    {
        // Null master data adds nothing to the reward.
        if (master == null)
        {
            return;
        }
        this.ADD_WEB_REWARD_ITEM(master, how, ref reward);
    }
    /// <summary>
    /// Each subclass appends its own kind of entry to the matching field of the reward.
    /// </summary>
    protected abstract void ADD_WEB_REWARD_ITEM(RewardTableMasterData master, Web.Reward.How how, ref Web.Reward reward);

    public abstract bool IsValidItem(int id);

    public abstract ItemData LoadItemData(int idOrAmount);
}
