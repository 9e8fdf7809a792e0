/*
 * Stores a list of type and summed-value pairs for one grace effect range and exposes only the
 * nonzero ones.
 */
using System.Collections.Generic;
using System.Linq;

public class MenuGraceEffectRangeTypeValue<T> : MenuGraceEffectRangeBase
{
    public class Data
    {
        public Data(T typeId)
        {
            Type = typeId;
            Value = 0;
        }
        public T Type { get; private set; }
        public int Value { get; private set; }

        public void AddValue(int val)
        {
            Value += val;
        }
    }

    private List<Data> list_;

    /// <summary>
    /// Builds a new list on every read, so changing that list does not touch list_, but the Data
    /// objects inside it are shared.
    /// </summary>
    public List<Data> DataList{ get { return list_.Where(item => item.Value != 0).ToList(); } }

    public MenuGraceEffectRangeTypeValue(GraceEffectRange id)
    : base(id)
    {
        list_ = new List<Data>();
    }

    protected List<Data> GetDataList()
    {
        return list_;
    }
}
