/*
 * Follower list. After the base setup, each visible row shows Follow or Unfollow depending on
 * whether the player is already followed. When a follow or unfollow succeeds, the matching row
 * only switches its button. It is found by unique_id, and the list is not rebuilt.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using System;
using System.Collections.Generic;
using Web;

public class MenuFriendFollowerTable : MenuFriendPlayerTable<MenuFriendFollowerData>
{
    public MenuFriendFollowerTable(Transform parent) : base(parent)
    {
        foreach (MenuFriendPlayerPlate plate in table_)
        {
            if (plate == null) continue;
            plate.RegisterApplyAction(ApplyAction);
            plate.RegisterRemoveAction(RemoveAction);
        }
    }

    public override void SetupTable()
    {
        base.SetupTable();
        for(int i = 0; i < table_.Length; ++i)
        {
            // Rows that are switched off are skipped.
            if (!table_[i].IsActive) continue;

            Friend info = table_[i].FriendInfo;
            MenuFriendPlayerPlate.Mode modeId = MenuFriendPlayerPlate.Mode.Apply;
            // A follower you already follow gets the unfollow button; any other follower gets the
            // follow button.
            if (info.is_following) modeId = MenuFriendPlayerPlate.Mode.Remove;
            table_[i].SetMode(modeId);
        }
    }

    private void ApplyAction(Friend info)
    {
        // The row is matched by unique_id rather than by reference.
        int index = Array.FindIndex(table_, (MenuFriendPlayerPlate data) =>
        {
            return (data.FriendInfo.unique_id == info.unique_id);
        });

        if (index < 0) return;

        // After a successful follow, the row offers unfollow; RemoveAction below reverses this to
        // Apply.
        table_[index].SetMode(MenuFriendPlayerPlate.Mode.Remove);
    }

    private void RemoveAction(Friend info)
    {
        int index = Array.FindIndex(table_, (MenuFriendPlayerPlate data) =>
        {
            return (data.FriendInfo.unique_id == info.unique_id);
        });

        if (index < 0) return;

        table_[index].SetMode(MenuFriendPlayerPlate.Mode.Apply);
    }
}
