/// <summary>
/// Equipment sort panel that hands the base class the asset path for equipment sort items.
/// </summary>
public class MenuEquipmentSort : MenuEquipmentSortBase
{
    public MenuEquipmentSort(
        UnityEngine.Transform root,
        MenuProperty.SortType type,
        System.Action<MenuProperty.SortType> setSaveData)
        : base(root, type, setSaveData, "Menu/Scriptable/MenuEquipmentSortItemData")
    {
    }
}
