/// <summary>
/// Material menu item. It resolves an id through MaterialMasterData.Load and gets its icon from the
/// material icon set by the master's icon name.
/// </summary>
public class MenuMaterialData : MenuItemData<MaterialMasterData>
{
    public MenuMaterialData(MaterialMasterData masterData)
        : base(masterData)
    {
    }

    public MenuMaterialData(int id, int count)
        : base(id, count)
    {
    }

    public MenuImageHolderData GetItemImage(MenuImageLoadType typeId)
    {
        return Singleton<MenuImageManager>.Instance.GetIconMaterial(MasterData.iconName_, typeId);
    }

    protected override MaterialMasterData Load(int id)
    {
        return MaterialMasterData.Load(id);
    }
}
