/// <summary>
/// Lottery card menu item. It resolves an id through LotteryCardMasterData.Load and gets its icon
/// from the consumable icon set by the master's icon name.
/// </summary>
public class MenuLotteryCardData : MenuItemData<LotteryCardMasterData>
{
    public MenuLotteryCardData(LotteryCardMasterData masterData)
        : base(masterData)
    {
    }

    public MenuLotteryCardData(int id, int count)
        : base(id, count)
    {
    }

    protected override LotteryCardMasterData Load(int id)
    {
        return LotteryCardMasterData.Load(id);
    }

    public MenuImageHolderData GetItemImage(MenuImageLoadType typeId)
    {
        return Singleton<MenuImageManager>.Instance.GetIconConsumableItem(MasterData.iconName_, typeId);
    }
}
