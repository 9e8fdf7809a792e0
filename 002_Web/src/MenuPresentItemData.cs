/// <summary>
/// Present item menu item. It resolves an id through PresentItemMasterData.Load and gets its icon
/// from the present-item icon set by the master's icon name.
/// </summary>
public class MenuPresentItemData : MenuItemData<PresentItemMasterData>
{
    public MenuPresentItemData(PresentItemMasterData masterData)
        : base(masterData)
    {
    }

    public MenuPresentItemData(int id, int count)
        : base(id, count)
    {
    }

    protected override PresentItemMasterData Load(int id)
    {
        return PresentItemMasterData.Load(id);
    }

    public MenuImageHolderData GetItemImage(MenuImageLoadType typeId)
    {
        return Singleton<MenuImageManager>.Instance.GetIconPresentItem(MasterData.iconName_, typeId);
    }
}
