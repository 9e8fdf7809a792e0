// Stand-in for UnityEngine.GL: the low-level graphics calls; a native plugin's render event has no renderer to run on.
using System;

namespace UnityEngine
{
    public static class GL
    {
        public static void IssuePluginEvent(IntPtr callback, int eventID)
        {
        }
    }
}
