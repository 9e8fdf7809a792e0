/*
 * Logs debug messages under a tag by formatting them as "[Tag] message" and sending each one to
 * three places: the Unity console, the shared Deploygate object, and the OnOutputLog event. Every
 * public log method has the same flow: format with GetLog, write, forward, then raise the event.
 * The static constructor creates the Deploygate instance and switches Unity logging off. Unity
 * console output stays off until a caller runs LogEnable(true), but Deploygate forwarding and
 * event listeners still get every message.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// 専用Log器のClass
/// </summary>
/// <remarks>
///	Unityのデバッグログ/DeployGateのログ送信を行います。
/// 各ログメソッドはコンパイラディレクティブ[TL_DEBUG]が定義されている時のみ評価されます。
/// </remarks>
public static class DebugLogger
{
    /// <summary>
    /// Created once in the static constructor through Deploygate.Create, which returns the base
    /// Deploygate whose methods have empty bodies.
    /// </summary>
    private static Deploygate deploygate_;
    private static OnLogEvent onLog_;
    
    static DebugLogger()
    {
        deploygate_ = Deploygate.Create();
        onLog_ = new OnLogEvent();

        // Runs before any member is first used, so console output starts disabled even if no
        // caller ever touches logging settings.
        LogEnable(false);
    }

    /// <summary>
    /// ログの種別を列挙
    /// </summary>
    public enum LogType
    {
        Log,
        Warning,
        Error,
        Assert,
    };
    
    /// <summary>
    /// ログのタグを列挙
    /// </summary>
    public enum Tag
    {
        Global,
        Battle,        
        Menu,
        Map,
        Lua,
        Resource,
        Sound,
        Editor,        
        MapActionPoint,
        MapFog,
        MapMission,
		Dialog,
		Debug,
        DebugResource,
        Web,
        Purchase,
        Multi,
    }
    
    public class OnLogEvent : UnityEngine.Events.UnityEvent<LogType, Tag, string> { }
    
	/// <summary>
	/// Listeners receive the already-formatted string, so it includes the "[Tag] " prefix.
	/// </summary>
	public static OnLogEvent OnOutputLog { get { return onLog_; } }

    /// <summary>
    /// Unityのログ出力全体の有効/無効を切り替える
	/// </summary>
    /// <param name='enable'>
    /// Enable.
    /// </param>
    public static void LogEnable(bool enable)
    {
        // This switches Unity's global logger, so it also silences Debug.Log calls made outside
        // this class.
        Debug.logger.logEnabled = enable;
    }
    
    /// <summary>
    /// When TL_DEBUG is not defined where the call is compiled, the whole call is removed,
    /// including the evaluation of its arguments.
    /// </summary>
    [Conditional("TL_DEBUG")]
    public static void Log(object log, Tag tag)
	{
        var str = GetLog(tag, log);
        Debug.Log(str);
        deploygate_.LogInfoToDeploygate(str);
        OnOutputLog.Invoke(LogType.Log, tag, str);
	}

    [Conditional("TL_DEBUG")]
    public static void LogError(object log, Tag tag)
    {
        var str = GetLog(tag, log);        
        Debug.LogError(str);
        deploygate_.LogErrorToDeploygate(str);
        OnOutputLog.Invoke(LogType.Error, tag, str);
    }

    [Conditional("TL_DEBUG")]
    public static void LogAssertion(object log, Tag tag)
    {
        // Assertions are not written to the Unity console; they are sent only to the Deploygate
        // error channel and the event.
        var str = GetLog(tag, log);        
        deploygate_.LogErrorToDeploygate(str);
        OnOutputLog.Invoke(LogType.Assert, tag, str);
    }

    [Conditional("TL_DEBUG")]
    public static void LogWarning(object log, Tag tag)
    {
        var str = GetLog(tag, log);        
        Debug.LogWarning(str);
        deploygate_.LogWarnToDeploygate(str);
        OnOutputLog.Invoke(LogType.Warning, tag, str);
    }

    [Conditional("TL_DEBUG")]
    public static void Log(object log, Tag tag, Object context)
    {
        var str = GetLog(tag, log);        
        Debug.Log(str, context);
        // Unlike the overload without a context, this one uses the Deploygate debug channel
        // instead of the info channel.
        deploygate_.LogDebugToDeploygate(str);
        OnOutputLog.Invoke(LogType.Log, tag, str);
    }

    [Conditional("TL_DEBUG")]
    public static void LogError(object log, Tag tag, Object context)
    {
        var str = GetLog(tag, log);        
        Debug.LogError(str, context);
        deploygate_.LogErrorToDeploygate(str);
        OnOutputLog.Invoke(LogType.Error, tag, str);
    }

    [Conditional("TL_DEBUG")]
    public static void LogAssertion(object log, Tag tag, Object context)
    {
        var str = GetLog(tag, log);        
        deploygate_.LogErrorToDeploygate(str);
        OnOutputLog.Invoke(LogType.Assert, tag, str);
    }

    [Conditional("TL_DEBUG")]
    public static void LogWarning(object log, Tag tag, Object context)
    {
        var str = GetLog(tag, log);        
        Debug.LogWarning(str, context);
        deploygate_.LogWarnToDeploygate(str);
        OnOutputLog.Invoke(LogType.Warning, tag, str);
    }
    
    static string GetLog(Tag tag, object log)
    {
        // For example, Tag.Battle with log "hp=0" gives "[Battle] hp=0".
        return string.Format("[{0}] {1}",tag.ToString(),log);
    }
}
