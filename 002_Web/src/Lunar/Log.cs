global using Lunar;

using UnityEngine;

namespace Lunar
{
    /// <summary>
    /// The game's log, written to the engine's console.
    /// </summary>
    public static class Log
    {
        public static void OUTPUT(string message)
        {
            Debug.Log(message);
        }

        public static void OUTPUT(string format, params object[] args)
        {
            Debug.LogFormat(format, args);
        }

        public static void Error(string message)
        {
            Debug.LogError(message);
        }

        /// <summary>
        /// Logs the label with the time since start, to time a stretch of work.
        /// </summary>
        public static void TimeMark(string label)
        {
            Debug.Log(string.Format("[{0:F3}] {1}", Time.realtimeSinceStartup, label));
        }
    }
}
