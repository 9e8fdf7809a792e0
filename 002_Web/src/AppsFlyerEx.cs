/*
 * Starts the AppsFlyer SDK: Init hands a dev key and the application identifier to the Android
 * setup, which sets the key and app ID before calling init.
 */
using System.Diagnostics;
using UnityEngine;

public class AppsFlyerEx
{
    public static void Init()
    {
        string appsflyerAppDevKey = "YOUR_APPSFLYER_DEV_KEY";

        InitAndroid(appsflyerAppDevKey, Application.identifier);
    }

    private static void InitIos(string devKey, string appleAppId)
    {
    }

    private static void InitAndroid(string devKey, string googleAppId)
    {
        AppsFlyer.setAppsFlyerKey(devKey);
        AppsFlyer.setAppID(Application.identifier);
        AppsFlyer.init(devKey);
    }

    /// <summary>
    /// Calls are compiled out unless TL_DEBUG is defined.
    /// </summary>
    [Conditional("TL_DEBUG")]
    public static void DEBUG_MODE()
    {
    }
}
