/*
 * Places an equipment sort panel under this object's child named "Pos", with the initial sort type
 * and a callback to save the chosen one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MenuEquipmentSortComponent : MenuSortBase
{
    public override void Initialize(MenuProperty.SortType type, Action<MenuProperty.SortType> action)
    {
        var element = this.transform.Find("Pos");
        this.Sort =
            new MenuEquipmentSort(
                element,
                type,
                action);
    }
}
