/*
 * Keeps the subset of equipment entries that passes the current filter. ProcFilter copies the
 * given sequence into a new list and clears IsFiltering. It then narrows the list first by element
 * and then by favorite, and each step that actually removes by a condition sets IsFiltering. Data
 * returns the live list, so callers always see the result of the last ProcFilter.
 */
using System.Collections.Generic;

public class MenuEquipmentTableActiveItem
{
    private List<MenuEquipmentInfo> activeItem_ = null;
    private bool isFiltering_ = false;

    public MenuEquipmentTableActiveItem()
    {
        activeItem_ = new List<MenuEquipmentInfo>();
        isFiltering_ = false;
    }

    public bool IsFiltering
    {
        get
        {
            return isFiltering_;
        }
    }

    public int Count
    {
        get
        {
            return activeItem_.Count;
        }
    }

    public List<MenuEquipmentInfo> Data
    {
        get
        {
            return activeItem_;
        }
    }

    public void ProcFilter(IEnumerable<MenuEquipmentInfo> holder, MenuEquipmentFilter filter)
    {
        isFiltering_ = false;
        // A new list is built on every call, so earlier filtering never carries over. With a null
        // filter every entry stays and IsFiltering stays false.
        activeItem_ = new List<MenuEquipmentInfo>(holder);
        if (filter == null)
        {
            return;
        }
        FilterByElement(filter);
        FilterByFavorite(filter);
    }

    public void SetActive(bool isActive)
    {
        activeItem_.ForEach(item => item.SetActive(isActive));
    }

    private void FilterByElement(MenuEquipmentFilter filterItems)
    {
        MenuFilterToggleElement elementToggle = filterItems.ElementToggle;
        if (elementToggle.IsAll)
        {
            return;
        }
        isFiltering_ = true;
        // An entry is removed when none of the selected elements equals its own. For example,
        // selecting only Void keeps just the Void entries.
        activeItem_.RemoveAll(
            (info) =>
            {
                int index = elementToggle.SelectList.FindIndex(
                    (key) =>
                    {
                        if(key == Element.Void && info.EquipmentData.Data.Element == Element.Void)
                        {
                            return true;
                        }
                        return info.EquipmentData.Data.Element == key;
                    });
                return index < 0;
            });
    }

    private void FilterByFavorite(MenuEquipmentFilter filterItems)
    {
        // The favorite step only runs when the filter has a Favorite toggle and that toggle is on.
        MenuToggle fav = filterItems.OthersToggle.Get(MenuProperty.OthersFilter.Favorite);
        if (fav == null)
        {
            return;
        }
        if (!fav.IsOn)
        {
            return;
        }
        isFiltering_ = true;
        activeItem_.RemoveAll(data => !data.EquipmentData.Favorite);
    }
}
