/// <summary>
/// ワールドアイテム.
/// </summary>
public abstract class UserMenuItemDataTable<U, T> : UserItemDataTableBase<U> where U : MenuItemData<T> where T : class
{
    //-------------------------------------------------------------------------
    // コンストラクタ
    //-------------------------------------------------------------------------
    public UserMenuItemDataTable(UserPossessionData possessions) : base(possessions) { }

    //-------------------------------------------------------------------------
    // プロテクテッドメソッド
    //-------------------------------------------------------------------------

    protected sealed override int GetStockNumOf(U item)
    {
        // The menu item's Count is the stored stock.
        return item.Count;
    }

    protected sealed override void SetStockNumOf(U item, int num)
    {
        item.Count = num;
    }

    /// <summary>
    /// These sealed pass-throughs fix the base dictionary behaviour for all menu item tables, so
    /// subclasses only provide LoadItem, validation, item data and reward entries.
    /// </summary>
    public sealed override int GetStockNum(int id)
    {
        return base.GetStockNum(id);
    }

    public sealed override U GetItemOrDefault(int id)
    {
        return base.GetItemOrDefault(id);
    }

    protected sealed override void AddItemImpl(int id, int num, object option)
    {
        base.AddItemImpl(id, num, option);
    }

    protected sealed override void SubItemImpl(int id, int num, object option)
    {
        base.SubItemImpl(id, num, option);
    }

    public virtual U GetItemOrAddByZero(int id)
    {
        U item = GetItemOrDefault(id);
        if (item == null)
        {
            // A new ID gets an entry with count 0; AddItem reports false here because the stock
            // stays 0.
            AddItem(id, 0);
        }
        // Null when LoadItem cannot resolve the ID.
        return GetItemOrDefault(id);
    }

    public override int MaxDisplayNum(int id)
    {
        // Display is capped at the player's stack maximum while ownership keeps the int.MaxValue
        // default, e.g. 1500 held with a maximum of 999 shows 999.
        return Singleton<PlayerDataMaximum>.Instance.stackItemMaximum;
    }
}
