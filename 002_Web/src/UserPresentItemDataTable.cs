/*
 * Holds present items as counted menu items keyed by their master ID, with counting and clamping
 * from the shared menu item table. LoadItem wraps master data for IDs not yet held. Init rebuilds
 * the table from downloaded records. Display is capped at the player's stack maximum, and
 * ownership is limited only by int.MaxValue.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserPresentItemDataTable : UserMenuItemDataTable<MenuPresentItemData, PresentItemMasterData>
{
    //-------------------------------------------------------------------------
    // コンストラクタ
    //-------------------------------------------------------------------------
    public UserPresentItemDataTable(UserPossessionData possessions) : base(possessions) { }


    //-------------------------------------------------------------------------
    // オーバーライドメソッド
    //-------------------------------------------------------------------------

    protected override MenuPresentItemData LoadItem(int id)
    {
        // A null result leaves the ID out of the table, and AddItem reports false.
        var presentItemData = PresentItemMasterData.Load(id);
        if (presentItemData == null)
        {
            return null;
        }

        return new MenuPresentItemData(presentItemData);
    }

    public void Init(Web.ResponseSaveDataDownload.PresentItem[] presentItems)
    {
        // Cleared first; duplicate IDs in the array accumulate.
        Clear();

        foreach (var presentItem in presentItems.SelfOrEmpty())
        {
            // Uses the communication present item master ID field as the table key.
            AddItem(presentItem.communication_present_item_master_id, presentItem.num);
        }       
    }

    //-------------------------------------------------------------------------
    // UserItemDataTableBase メソッド
    //-------------------------------------------------------------------------

    public override bool IsValidItem(int id)
    {
        return PresentItemMasterData.Load(id) != null;
    }

    public override ItemData LoadItemData(int idOrAmount)
    {
        // The second argument is passed as 0.
        return PresentItemData.Load(idOrAmount, 0);
    }

    protected override void ADD_WEB_REWARD_ITEM(RewardTableMasterData master, Web.Reward.How how, ref Web.Reward reward)
    {
        if (reward.present_items == null)
        {
            reward.present_items = new List<Web.Reward.PresentItem>();
        }
        // Adds one entry per call with ID, amount and acquisition method.
        reward.present_items.Add(new Web.Reward.PresentItem() { item_id = master.itemId_, item_num = master.itemNum_, how = how.ToString() });
    }
}
