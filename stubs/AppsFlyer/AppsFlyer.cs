// Stand-in for the AppsFlyer SDK's AppsFlyer class (install attribution): keeps the settings it is given, sends nothing.
public class AppsFlyer
{
    public static string AppsFlyerKey { get; private set; }
    public static string AppID { get; private set; }
    public static bool Initialized { get; private set; }

    public static void setAppsFlyerKey(string key)
    {
        AppsFlyerKey = key;
    }

    public static void setAppID(string appID)
    {
        AppID = appID;
    }

    public static void init(string devKey)
    {
        Initialized = true;
    }
}
