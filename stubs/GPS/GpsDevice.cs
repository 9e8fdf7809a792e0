// Stand-in for the phone's GPS receiver: its fix is the position in the setting GAME_GPS_LOCATION ("latitude,longitude[,accuracy in metres]"); without the setting location is off.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class GpsDevice
{
    public const string setting_ = "GAME_GPS_LOCATION";

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    public static void ReadSetting()
    {
        var text = Environment.GetEnvironmentVariable(setting_);
        if (string.IsNullOrEmpty(text))
        {
            Input.location.isEnabledByUser = false;
            return;
        }
        var values = text.Split(',').Select(v => float.Parse(v.Trim(), CultureInfo.InvariantCulture)).ToArray();
        SetFix(values[0], values[1], values.Length > 2 ? values[2] : 10f);
    }

    /// <summary>
    /// The receiver's fix from now on; location is on.
    /// </summary>
    public static void SetFix(float latitude, float longitude, float accuracy)
    {
        Input.location.isEnabledByUser = true;
        Input.location.lastData = new LocationInfo
        {
            latitude = latitude,
            longitude = longitude,
            horizontalAccuracy = accuracy,
            verticalAccuracy = accuracy,
            timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0,
        };
    }
}
