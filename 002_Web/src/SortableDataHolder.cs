/*
 * Holds a list of items, each pairing a GameObject with a data value, produced by a supplied load
 * function. Sort reorders the list with a comparison on the values, and Filter marks each item
 * visible or hidden with a predicate. Load must run before Sort, Filter or enumeration, because
 * data_ stays null until then. Enumeration yields the items as Sortable in their current list
 * order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NorneRel;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(GridView))]
public class SortableDataHolder<T> : ISortableDataHolder, IEnumerable<Sortable>
{
    public class SortableData : Sortable
    {
        public SortableData(GameObject obj, T data) : base(obj)
        {
            Value = data;
        }

        public T Value { get; set; }
    }
    public List<SortableData> data_ { get; protected set; }
    private readonly Func<List<SortableData>> loadFunc_ = null;

    public SortableDataHolder(Func<List<SortableData>> loadFunc)
    {
        this.loadFunc_ = loadFunc;
    }

    /// <summary>
    /// The default compares every pair as equal. List.Sort is not stable, so this does not
    /// guarantee the loaded order is kept.
    /// </summary>
    private Func<T, T, int> sortFunc_ = NoSort;
    public void SetSortFunc(Func<T, T, int> func)
    {
        // A null function is ignored and the previous comparison stays in place.
        if (func == null) { return; }
        sortFunc_ = func;
    }

    private Func<T, bool> filterFunc_ = AllPassFilter;
    public void SetFilterFunc(Func<T, bool> func)
    {
        if (func == null) { return; }
        filterFunc_ = func;
    }

    public void Load()
    {
        if (loadFunc_ == null) {
            data_ = new List<SortableData>();
            return;
        }

        // Whatever the load function returns replaces the list, including any IsVisible flags
        // already set.
        data_ = loadFunc_();
    }

    public void Sort()
    {
        data_.Sort((a, b) => {
            return sortFunc_(a.Value, b.Value);
        });
    }

    public void Filter()
    {
        foreach (var data in data_) {
            // Items start hidden (IsVisible false in Sortable), so they stay invisible until
            // Filter runs at least once after Load.
            data.IsVisible = filterFunc_(data.Value);
        }
    }

    #region IEnumerable

    public IEnumerator<Sortable> GetEnumerator()
    {
        foreach (var data in data_) {
            yield return data;
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    #endregion

    private static bool AllPassFilter(T data) { return true; }
    private static int NoSort(T a, T b) { return 0; }

}

public class Sortable
{
    public Sortable(GameObject obj)
    {
        GameObject = obj;
        IsVisible = false;
    }

    public GameObject GameObject { get; private set; }

    public bool IsVisible { get; set; }
}
