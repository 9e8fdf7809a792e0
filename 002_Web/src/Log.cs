using UnityEngine;

/// <summary>
/// デバッグログ出力
/// </summary>
public static class Log
{
    public static void OUTPUT(string format, params object[] args)
    {
        Debug.Log(args.Length == 0 ? format : string.Format(format, args));
    }

    public static void Error(string message)
    {
        Debug.LogError(message);
    }

    /// <summary>
    /// Logs the label with the time since start-up, to measure the time between two marks.
    /// </summary>
    public static void TimeMark(string label)
    {
        Debug.Log(string.Format("{0}: {1:F3}", label, Time.realtimeSinceStartup));
    }
}
