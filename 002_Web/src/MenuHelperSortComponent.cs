/*
 * Builds a MenuHelperSort under child "Pos" with the initial type and save callback, publishing it
 * as Sort.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using starling;

public class MenuHelperSortComponent : MenuSortBase
{
    //! 初期化
    public override void Initialize(MenuProperty.SortType type, System.Action<MenuProperty.SortType> action)
    {
        Transform trans = transform.Find("Pos");

        Sort = new MenuHelperSort(trans, type, action);
    }
}
