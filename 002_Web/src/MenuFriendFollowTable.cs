/*
 * Follow list: each plate's remove action deletes the unfollowed friend from the list data and
 * redraws the table.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using System.Collections.Generic;
using Web;

public class MenuFriendFollowTable : MenuFriendPlayerTable<MenuFriendFollowData>
{
    public MenuFriendFollowTable(Transform parent) : base(parent)
    {
        foreach (MenuFriendPlayerPlate plate in table_)
        {
            if (plate == null) continue;
            plate.RegisterRemoveAction(RemoveAction);
        }
    }

    private void RemoveAction(Friend info)
    {
        // The entry is found by comparing its info_ with the Friend passed from the plate.
        MenuFriendData.Param param = data_.ParamList.Find((MenuFriendData.Param data) =>
        {
            return (data.info_ == info);
        });

        // If no entry matches, the list is left unchanged and nothing is redrawn.
        if (param == null) return;
        data_.ParamList.Remove(param);

        // Redrawing after Remove makes the unfollowed player disappear from the list.
        SetTable();
    }
}
