/*
 * Debug page for notifications. It builds one button per multiplayer notification type, and each
 * button sends a notification with the typed user name and the chosen user number, 0 to 3 with 0
 * as default. Under a separate label it adds one button per mission state except None.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MapDebugNotification : DebugPage
{
    public override string Name
    {
        get
        {
            return "通知";
        }
    }

    void Start()
    {
        var table = DebugScrollView.Create(transform);

        var userName = table.ADD_FIELD<string>("マルチユーザー名");
        var userNo = table.ADD_DROPDOWN("ユーザー番号", null, null, Enumerable.Range(0, 4).ToArray(), 0);

        foreach (var type in EnumEx.GetValues<MapMultiNotification.MultiType>())
        {
            table.ADD_BUTTON(type.ToString(), () => MapNotification.NotificateMulti(userNo.Value, userName.Value, type));
        }

        table.ADD_LABEL("ミッション用");
        foreach (var type in EnumEx.GetValues<MissionState>().Where(x => x != MissionState.None))
        {
            table.ADD_BUTTON(type.ToString(), () =>
            {
                MapBody.GetGameData().Missions.GetCurrentAllMissions().FirstOrDefault();
            });
        }
    }
}
