/// <summary>
/// War ticket menu item. It resolves an id through WarTicketMasterData.Load and uses a character
/// icon, chosen by the master's icon character id, instead of an item icon.
/// </summary>
public class MenuWarTicketData : MenuItemData<WarTicketMasterData>
{
    public MenuWarTicketData(WarTicketMasterData masterData)
        : base(masterData)
    {
    }

    public MenuWarTicketData(int id, int count)
        : base(id, count)
    {
    }

    protected override WarTicketMasterData Load(int id)
    {
        return WarTicketMasterData.Load(id);
    }

    public MenuImageHolderData GetItemImage(MenuImageLoadType typeId)
    {
        return Singleton<MenuImageManager>.Instance.GetIconChara(MasterData.iconYaorozuId_, typeId);
    }
}
