/*
 * ScriptableObject holding an editor-set array of sort entries, each with a number, a name and a
 * sort type.
 */
using System;
using UnityEngine;

public class MenuSortItemData : ScriptableObject
{
    [Serializable]
    public struct Item
    {
        public int no_;
        public string name_;
        public MenuProperty.SortType sortType_;
    }

    [SerializeField]
    private Item[] list_;

    public Item[] ItemList { get { return list_; } }
}
