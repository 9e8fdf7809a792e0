/*
 * Base class for a menu item that pairs its master data with a count. Subclasses supply Load,
 * which turns an id into master data.
 */
using UnityEngine;

public abstract class MenuItemData<T>
{
    private int count_;

    public MenuItemData(T masterData)
    {
        MasterData = masterData;
        Count = 0;
    }
    public MenuItemData(int id, int count)
    {
        MasterData = Load(id);
        Count = count;
    }

    public T MasterData { get; private set; }
    public int Count
    {
        get
        {
            return count_;
        }
        // Negative counts are stored as 0; for example, -3 becomes 0.
        set
        {
            count_ = Mathf.Max(value, 0);
        }
    }

    protected abstract T Load(int id);
}
