/*
 * Opens the ability window with the map abilities that match a filter, finding the window among
 * this object's children.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapAbilityMenu : SingletonBehaviour<MapAbilityMenu>
{
    private CachedComponentFinder<MapAbilityWindow> cachedWindow_ = new CachedComponentFinder<MapAbilityWindow>(string.Empty);

    private MapAbilityWindow CachedWindow
    {
        get
        {
            return cachedWindow_.GetComponentInChildren(transform);
        }
    }

    /// <summary>
    /// マップ画面からメニューを開くときはコレ圧倒覚えて
    /// </summary>
    public static void OpenAbilityWindowOrSkip(MapAbilityFilterType filter)
    {
        if (IsValid == false)
        {
            return;
        }

        // A null game from MapBody.GetGameData yields an empty list, so the window still opens,
        // with no entries.
        var data = MapAbilityFilter.GetFilteredAbility(MapBody.GetGameData(), filter);
        Instance.OpenAbilityWindow(data);
    }

    public void OpenAbilityWindow(List<MapAbilityData> ability)
    {
        CachedWindow.OpenWindow(ability);
    }
}
