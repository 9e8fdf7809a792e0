// Stand-in for UnityEngine.SystemInfo: the device's identity, from the machine the stand-in runs on.
using System;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public const string unsupportedIdentifier = "n/a";

        public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
        public static string deviceModel { get { return Environment.OSVersion.ToString(); } }
    }
}
