/*
 * List wrapper whose comparison can be swapped at any time and applied with Sort. A null
 * comparison falls back to Blank, which treats every pair as equal, so Sort always has a delegate
 * to call.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ソートができるリスト
/// </summary>
public class MenuSortableData<T> : IEnumerable<T>
{
    private Func<T, T, int> sort_;
    private List<T> data_;

    public MenuSortableData()
    {
        data_ = new List<T>();
        sort_ = Blank;
    }

    public List<T> DataList { get { return data_; } }

    public void SetSort(Func<T, T, int> func)
    {
        if (null == func)
        {
            sort_ = Blank;
        }
        else
        {
            sort_ = func;
        }
    }

    public void Sort()
    {
        // sort_ is read inside each comparison, so the comparison set by the latest SetSort is the
        // one used.
        data_.Sort(new System.Comparison<T>((a,b) => 
        {
            return sort_(a, b);
        }));
    }

    public IEnumerator<T> GetEnumerator()
    {
        // Enumerates DataList directly, in its current order.
        foreach (T data in data_) { yield return data; }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    private static int Blank(T a, T b) { return 0; }
}
