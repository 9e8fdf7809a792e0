/*
 * Holds lottery cards as counted menu items keyed by ticket ID, relying on the shared menu item
 * table for counting and clamping. LoadItem wraps the master data for an ID the player does not
 * yet hold. Init rebuilds the table from downloaded ticket records. Counts have no ownership limit
 * beyond int.MaxValue but are displayed capped at the player's stack maximum.
 */
using System.Collections.Generic;

public class UserLotteryCardDataTable : UserMenuItemDataTable<MenuLotteryCardData, LotteryCardMasterData>
{
    //-------------------------------------------------------------------------
    // コンストラクタ
    //-------------------------------------------------------------------------
    public UserLotteryCardDataTable(UserPossessionData possessions) : base(possessions) { }


    //-------------------------------------------------------------------------
    // オーバーライドメソッド
    //-------------------------------------------------------------------------

    protected override MenuLotteryCardData LoadItem(int id)
    {
        // Null master data means an unknown ID, which the base add path skips.
        var lotteryCardData = LotteryCardMasterData.Load(id);
        if (lotteryCardData == null)
        {
            return null;
        }

        return new MenuLotteryCardData(lotteryCardData);
    }

    public void Init(Web.ResponseSaveDataDownload.Ticket[] lotteryCards)
    {
        // Cleared first so the table mirrors the download. A ticket ID listed twice has its counts
        // summed, because the second AddItem finds the existing entry.
        Clear();

        foreach (var lotteryCard in lotteryCards.SelfOrEmpty())
        {
            // A negative count for an ID not yet added takes the subtract path, which finds no
            // entry, so nothing is created.
            AddItem(lotteryCard.ticket_id, lotteryCard.ticket_count);
        }
    }

    //-------------------------------------------------------------------------
    // UserItemDataTableBase メソッド
    //-------------------------------------------------------------------------

    public override bool IsValidItem(int id)
    {
        return LotteryCardMasterData.Load(id) != null;
    }

    public override ItemData LoadItemData(int idOrAmount)
    {
        return LotteryCardItemData.Load(idOrAmount);
    }

    protected override void ADD_WEB_REWARD_ITEM(RewardTableMasterData master, Web.Reward.How how, ref Web.Reward reward)
    {
        if (reward.lottery_cards == null)
        {
            reward.lottery_cards = new List<Web.Reward.Lotterycard>();
        }
        // Records ID, amount and acquisition method, one entry per call.
        reward.lottery_cards.Add(new Web.Reward.Lotterycard()
        {
            item_id = master.itemId_,
            item_num = master.itemNum_,
            how = how.ToString(),
        });
    }
}
