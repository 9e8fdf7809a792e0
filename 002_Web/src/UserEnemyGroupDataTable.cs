/*
 * Registers enemy groups as an item type without storing any holdings. Stock is always 0, and
 * adding, subtracting, removing and clearing do nothing. Because the stock never changes, AddItem
 * on this table always returns false. Only validation, item data loading and reward entries touch
 * real data.
 */
using UnityEngine;
using System.Collections.Generic;


public class UserEnemyGroupDataTable : UserItemDataTableBase
{
    //-------------------------------------------------------------------------
    // コンストラクタ
    //-------------------------------------------------------------------------
    public UserEnemyGroupDataTable(UserPossessionData possession) : base(possession) { }

    public override void Clear()
    {

    }

    public override int GetStockNum(int id)
    {
        return 0;
    }

    public override bool RemoveItem(int id)
    {
        return false;
    }

    protected override void AddItemImpl(int id, int num, object option)
    {

    }

    protected override void SubItemImpl(int id, int num, object option)
    {

    }

    public override bool IsValidItem(int id)
    {
        // An ID is valid when the master data lookup returns a non-null result for it.
        return EnemyGroupMasterData.LoadAll(id) != null;
    }

    public override ItemData LoadItemData(int idOrAmount)
    {
        return EnemyGroupItemData.Load(idOrAmount);
    }

    protected override void ADD_WEB_REWARD_ITEM(RewardTableMasterData master, Web.Reward.How how, ref Web.Reward reward)
    {
        if (reward.enemy_group_ids == null)
        {
            reward.enemy_group_ids = new List<int>();
        }
        // Only the master item ID is recorded; no amount or acquisition method is kept for enemy
        // groups.
        reward.enemy_group_ids.Add(master.itemId_);
    }
}
