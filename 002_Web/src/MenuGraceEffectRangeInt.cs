/// <summary>
/// Type-value list keyed by plain integer ids, where Add creates an entry on first use instead of
/// relying on seeding, so the row order follows the order of first Add calls.
/// </summary>
public abstract class MenuGraceEffectRangeInt : MenuGraceEffectRangeTypeValue<int>
{
    public MenuGraceEffectRangeInt(GraceEffectRange id)
    : base(id)
    {
    }

    public void Add(int type, int val)
    {
        var list = GetDataList();

        var data = list.Find(item => item.Type == type);
        if (data == null)
        {
            var newData = new Data(type);
            list.Add(newData);
            data = newData;
        }

        data.AddValue(val);
    }
}
