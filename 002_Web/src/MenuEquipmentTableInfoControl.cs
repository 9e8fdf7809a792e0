/*
 * Per-plate MonoBehaviour that owns the four info parts of one equipment entry (sort value,
 * lock/favorite, name and in-use) in an array indexed by the private Type enum. Initialize must
 * run before any getter or SetInfo. SetInfo refreshes the sort value, the favorite mark and the
 * in-use cover, and applies the disable state stored by SetUseDisable.
 */
using UnityEngine;

public class MenuEquipmentTableInfoControl : MonoBehaviour
{
    private enum Type
    {
        Info,
        Lock,
        Name,
        Use,
        /// <summary>
        /// Max is not a part but the array length, currently 4.
        /// </summary>
        Max,
    }

    public MenuEquipmentTableInfo[] TableInfo { get; private set; }
    private bool isUseDisable_ = false;

    public void Initialize(MenuEquipmentInfo info)
    {
        TableInfo = new MenuEquipmentTableInfo[(int)Type.Max];
        TableInfo[(int)Type.Info] = new MenuEquipmentTableSortInfo(transform, info);
        TableInfo[(int)Type.Lock] = new MenuEquipmentTableLockInfo(transform, info);
        TableInfo[(int)Type.Name] = new MenuEquipmentTableNameInfo(transform, info);
        TableInfo[(int)Type.Use] = new MenuEquipmentTableUseInfo(transform, info);
        isUseDisable_ = false;
    }

    public void SetInfo(MenuProperty.SortType sortType)
    {
        GetSortInfo().SetInfo(sortType);
        GetLockInfo().SetFavorite();
        // The disable tint is applied before the in-use text is refreshed, and both come from
        // state stored earlier.
        GetUseInfo().SetDisable(isUseDisable_);
        GetUseInfo().SetInfo();
    }

    public MenuEquipmentTableSortInfo GetSortInfo()
    {
        return TableInfo[(int)Type.Info] as MenuEquipmentTableSortInfo;
    }

    public MenuEquipmentTableLockInfo GetLockInfo()
    {
        return TableInfo[(int)Type.Lock] as MenuEquipmentTableLockInfo;
    }

    public MenuEquipmentTableNameInfo GetNameInfo()
    {
        return TableInfo[(int)Type.Name] as MenuEquipmentTableNameInfo;
    }

    public MenuEquipmentTableUseInfo GetUseInfo()
    {
        return TableInfo[(int)Type.Use] as MenuEquipmentTableUseInfo;
    }

    /// <summary>
    /// This only stores the flag, which takes effect on the next SetInfo.
    /// </summary>
    public void SetUseDisable(bool isUseDisable)
    {
        isUseDisable_ = isUseDisable;
    }
}
