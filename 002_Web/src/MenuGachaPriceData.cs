/*
 * Works out the price of one gacha roll table against the user's current stock. It compares the
 * owned and needed amounts of the main item and the optional sub item, and reports which item
 * would pay. The sub item is chosen before the main item.
 */
using UnityEngine;

public class MenuGachaPriceData
{
    private GachaRollTableMasterData masterData_;

    public MenuGachaPriceData(GachaRollTableMasterData masterData)
    {
        masterData_ = masterData;

        // A lottery card entry is fetched only when the table names a valid card id; otherwise
        // LotteryCardData stays null.
        if (UniqueMasterData.IsValidId(masterData.LotteryCardMasterId))
        {
            LotteryCardData = LoadUserData.User.LotteryCardList.GetItemOrAddByZero(masterData.LotteryCardMasterId);
        }
    }

    public int NeedMain { get { return masterData_.GetMainItemNeedNum(); } }
    public int NeedSub { get { return masterData_.GetSubItemNeedNum(); } }
    public int HaveMain { get { return HaveNum(masterData_.GetMainItemType()); } }
    public int HaveDisplayMain { get { return HaveDisplaceNum(masterData_.GetMainItemType()); } }
    public int HaveSub { get { return HaveNum(masterData_.GetSubItemType()); } }
    public int HaveDisplaySub { get { return HaveDisplaceNum(masterData_.GetSubItemType()); } }

    public bool IsSatisfyMain { get { return HaveMain >= NeedMain; } }
    public bool IsSatisfySub
    {
        get
        {
            // A table without a sub item never counts as satisfied, so UsePriceItemType falls
            // through to the main item.
            if (masterData_.GetSubItemType() == ItemType.None)
            {
                return false;
            }
            return HaveSub >= NeedSub;
        }
    }
    public MenuLotteryCardData LotteryCardData { get; private set; }

    public ItemType UsePriceItemType
    {
        get
        {
            if (IsSatisfySub)
            {
                return masterData_.GetSubItemType();
            }
            if (IsSatisfyMain)
            {
                return masterData_.GetMainItemType();
            }
            return ItemType.None;
        }
    }

    /// <summary>
    /// Item types other than lottery card, Zenny and spirit ball return -1, so a need of 0 or more
    /// is never met for them.
    /// </summary>
    private int HaveNum(ItemType type)
    {
        switch (type)
        {
            case ItemType.LotteryCard:
                return LoadUserData.User.GetItemStockNum(type, masterData_.LotteryCardMasterId);
            case ItemType.Zenny:
                return LoadUserData.User.GetItemStockNum(type, 0);
            case ItemType.SpiritBall:
                return LoadUserData.Player.GetSpiritball(masterData_.NeedPaying);
        }
        return -1;
    }

    /// <summary>
    /// Caps the shown amount at the user's display maximum; for example, a cap of 999 with 1200 in
    /// stock shows 999.
    /// </summary>
    private int HaveDisplaceNum(ItemType type)
    {
        var cardId = (type == ItemType.LotteryCard) ? masterData_.LotteryCardMasterId : 0;
        return Mathf.Min(LoadUserData.User.MaxDisplayNum(type, cardId), HaveNum(type));
    }
}
