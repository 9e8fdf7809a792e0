/*
 * Holds map items as counted entries whose count lives in MapItemData.Num, built on the generic
 * item table. The ownership cap comes from the item type in the master data, while the display cap
 * is the player's stack maximum, so the two limits can differ. Init rebuilds the table from
 * downloaded records. GetItemOrAddByZero makes sure an entry exists before returning it, provided
 * the ID can be loaded.
 */
using System.Collections.Generic;

public class UserMapItemDataTable : UserItemDataTableBase<MapItemData>
{
    //-------------------------------------------------------------------------
    // コンストラクタ
    //-------------------------------------------------------------------------
    public UserMapItemDataTable(UserPossessionData possessions) : base(possessions) { }


    //-------------------------------------------------------------------------
    // オーバーライドメソッド
    //-------------------------------------------------------------------------

    protected override int GetStockNumOf(MapItemData item)
    {
        return item.Num;
    }

    protected override void SetStockNumOf(MapItemData item, int num)
    {
        item.Num = num;
    }

    protected override MapItemData LoadItem(int id)
    {
        // Created with a count of 0; the base then sets the clamped amount.
        return MapItemData.Load(id, 0);
    }

    public void Init(Web.ResponseSaveDataDownload.MapItem[] mapItems)
    {
        Clear();

        // Cleared first; item IDs repeated in the array add up.
        foreach (var mapItem in mapItems.SelfOrEmpty())
        {
            AddItem(mapItem.item_id, mapItem.item_num);
        }
    }

    //-------------------------------------------------------------------------
    // UserItemDataTableBase メソッド
    //-------------------------------------------------------------------------

    public override bool IsValidItem(int id)
    {
        return MapItemMasterData.Load(id) != null;
    }

    public override ItemData LoadItemData(int idOrAmount)
    {
        return MapItemItemData.Load(idOrAmount);
    }

    public override int MaxDisplayNum(int id)
    {
        return Singleton<PlayerDataMaximum>.Instance.stackItemMaximum;
    }

    public override int MaxOwnableNum(int id)
    {
        MapItemMasterData masterData = MapItemMasterData.Load(id);
        if (masterData != null)
        {
            // With a type maximum of 10, holding 8 and adding 5 leaves 10.
            return MapItemProperty.GetMaxCount(masterData.Type);
        }
        // IDs without master data fall back to no cap.
        return base.MaxOwnableNum(id);
    }

    public virtual MapItemData GetItemOrAddByZero(int id)
    {
        MapItemData item = GetItemOrDefault(id);
        if (item == null)
        {
            // Adding 0 creates a zero-count entry without changing the stock, so AddItem returns
            // false here even when the entry is created.
            AddItem(id, 0);
        }
        // Still null when LoadItem cannot produce the item.
        return GetItemOrDefault(id);
    }

    protected override void ADD_WEB_REWARD_ITEM(RewardTableMasterData master, Web.Reward.How how, ref Web.Reward reward)
    {
        if (reward.map_items == null)
        {
            reward.map_items = new List<Web.Reward.MapItem>();
        }
        reward.map_items.Add(new Web.Reward.MapItem() { item_id = master.itemId_, item_num = master.itemNum_, how = how.ToString() });
    }
}
