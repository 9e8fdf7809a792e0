/*
 * Dictionary-backed tables keyed by integer ids, where negative ids count as invalid. The derived
 * table hands out new ids in steps of Stride starting at Offset, and can move its counter past the
 * largest id in use when the two drift apart.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;


public class MapUniqDataTable<T>
{
    public MapUniqDataTable()
    {
        Table = new Dictionary<int, T>();
    }

    public static bool IsValidId(int id)
    {
        return 0 <= id;
    }

    protected Dictionary<int, T> Table { get; set; }

    public virtual bool Exist(int uniqId)
    {
        // Negative ids give false without a lookup.
        return IsValidId(uniqId) && Table.ContainsKey(uniqId);
    }

    public virtual T GetDataOrDefault(int uniqId)
    {
        return Exist(uniqId) ? Table[uniqId] : default(T);
    }

    public IEnumerable<T> Datas { get { return Table.Values; } }
    public IEnumerable<int> Keys { get { return Table.Keys; } }

    public virtual bool Remove(int uniqId)
    {
        return Table.Remove(uniqId);
    }

    /// <summary>
    /// テーブルから削除した要素を返す
    /// </summary>
    public T RemovePop(int uniqId)
    {
        // An absent id gives default(T); Remove is virtual, so a subclass override also runs here.
        var result = GetDataOrDefault(uniqId);
        Remove(uniqId);
        return result;
    }
}

public class MapUniqIdDataTable<T> : MapUniqDataTable<T>
{
    public int NextUniqId { get; private set; }
    public int Stride { get; private set; }
    public int Offset { get; private set; }

    public MapUniqIdDataTable(int stride = 1, int offset = 0)
    {
        Table = new Dictionary<int, T>();
        Stride = Mathf.Max(1, stride);
        Offset = Mathf.Clamp(offset, 0, Stride - 1);
        NextUniqId = Offset;
        // With offset 0, this call uses up id 0, so with stride 1 the first id handed out is 1.
        if (NextUniqId == 0) { CalcNextUniqId(); }
    }

    /// <summary>
    /// NextUniqId がTableのインデックスと整合性が取れなくなっていたら
    /// Tableで使用されているIdの最大値に整合性を修正し、falseを返す。
    /// </summary>
    public bool CheckNextUniqId()
    {
        if (Table.Any())
        {
            var maxUniqId = Table.Keys.Max();
            if (NextUniqId <= maxUniqId)
            {
                // E.g. stride 1, offset 0, ids up to 7 and a counter of 5 move the counter to 8.
                RestoreNextUniqId(Table.Keys.Max() + 1);
                return false;
            }
        }
        return true;
    }

    protected int CalcNextUniqId()
    {
        var nextUniqId = NextUniqId;
        NextUniqId += Stride;
        return nextUniqId;
    }

    protected void RestoreNextUniqId(int uniqId)
    {
        // Rounds up to a multiple of Stride and then adds Offset, so the result can be above
        // uniqId: stride 3, offset 2 and 7 give 11.
        NextUniqId = Mathf.CeilToInt(1.0f * uniqId / Stride) * Stride + Offset;
    }
}
