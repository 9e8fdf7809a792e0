/*
 * Holds war tickets as counted menu items keyed by ticket ID, with counting and clamping from the
 * shared menu item table. It reads the same downloaded Ticket record type as the lottery card
 * table but uses its own master data and reward list. LoadItem wraps master data for IDs not yet
 * held. Init clears the table and rebuilds it.
 */
using System.Collections.Generic;

public class UserWarTicketDataTable : UserMenuItemDataTable<MenuWarTicketData, WarTicketMasterData>
{
    //-------------------------------------------------------------------------
    // コンストラクタ
    //-------------------------------------------------------------------------
    public UserWarTicketDataTable(UserPossessionData possessions) : base(possessions) { }


    //-------------------------------------------------------------------------
    // オーバーライドメソッド
    //-------------------------------------------------------------------------

    protected override MenuWarTicketData LoadItem(int id)
    {
        // Null master data means an unknown ID, which the base add path skips.
        var warTicketData = WarTicketMasterData.Load(id);
        if (warTicketData == null)
        {
            return null;
        }

        return new MenuWarTicketData(warTicketData);
    }

    public void Init(Web.ResponseSaveDataDownload.Ticket[] warTickets)
    {
        Clear();

        // Ticket IDs repeated in the array accumulate, because the second AddItem finds the
        // existing entry.
        foreach (var warTicket in warTickets.SelfOrEmpty())
        {
            AddItem(warTicket.ticket_id, warTicket.ticket_count);
        }
    }

    //-------------------------------------------------------------------------
    // UserItemDataTableBase メソッド
    //-------------------------------------------------------------------------

    public override bool IsValidItem(int id)
    {
        return WarTicketMasterData.Load(id) != null;
    }

    public override ItemData LoadItemData(int idOrAmount)
    {
        return WarTicketItemData.Load(idOrAmount);
    }

    protected override void ADD_WEB_REWARD_ITEM(RewardTableMasterData master, Web.Reward.How how, ref Web.Reward reward)
    {
        if (reward.war_tickets == null)
        {
            reward.war_tickets = new List<Web.Reward.WarTicket>();
        }
        // Adds one entry per call with ID, amount and acquisition method.
        reward.war_tickets.Add(new Web.Reward.WarTicket() { item_id = master.itemId_, item_num = master.itemNum_, how = how.ToString() });
    }
}
