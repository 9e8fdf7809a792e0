/*
 * Named stopwatches are kept in a static dictionary keyed by tag and created on first use. Every
 * public method is conditional on TL_DEBUG, so its calls vanish without that symbol. Because
 * conditional methods must return void, Stop reports time through a ref parameter, which keeps the
 * caller's value when the call is removed. Suspend and Resume pause and continue a stopwatch, and
 * Stop reads the time and removes the entry.
 */
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// 時間計測ユーティリティ
/// </summary>
public static class TimeMeasure
{
	/// <summary>
	/// マクロ名
	/// </summary>
	const string macroName_ = "TL_DEBUG";

	/// <summary>
	/// ストップウォッチテーブル
	/// </summary>
	static Dictionary<string, Stopwatch> swTable_ = null;

	/// <summary>
	/// ストップウォッチテーブル
	/// </summary>
	static Dictionary<string, Stopwatch> SwTable
	{
		get
		{
			return swTable_ ?? (swTable_ = new Dictionary<string, Stopwatch>());
		}
    }
    
	/// <summary>
	/// ストップウォッチの計測を始める
	/// </summary>
	/// <remarks>
	/// 既に指定されたストップウォッチが動いていた場合、それを止めて初めから測定を始める
	/// </remarks>
	/// <param name="tag">ストップウォッチを識別するタグ</param>
	[Conditional(macroName_)]
    public static void Start(string tag)
    {
        SwTable[tag] = new Stopwatch();
        SwTable[tag].Start();
    }

	[Conditional(macroName_)]
	public static void StopAndLog(string tag, string log, DebugLogger.Tag logTag)
	{
	}

	[Conditional(macroName_)]
	public static void StopAndLog(string tag, DebugLogger.Tag logTag = DebugLogger.Tag.Debug)
	{
	}

	[Conditional(macroName_)]
	public static void StopAndLogIfRunning(string tag, DebugLogger.Tag logTag = DebugLogger.Tag.Debug)
	{
	}

	/// <summary>
	/// ストップウォッチを止める
	/// </summary>
	/// <param name="tag">ストップウォッチを識別するタグ</param>
	/// <param name="ret">経過時間(秒)が返る</param>
	[Conditional(macroName_)]
	public static void Stop(string tag, ref double ret)
	{
		Stopwatch sw = null;
		if (SwTable.ContainsKey (tag) == false) 
		{
			// An unknown tag gives -1.0, so calling Stop twice on one tag gives -1.0 the second
			// time.
			ret = -1.0 ;
			return;
		}
		
		sw = SwTable [tag];
		sw.Stop ();
		ret = sw.Elapsed.TotalSeconds;

		// Removing the entry lets a later Start or Resume begin again from zero.
		SwTable.Remove (tag);
	}

	/// <summary>
	/// ストップウォッチを再開する
	/// </summary>
	/// <param name="tag">ストップウォッチを識別するタグ</param>
	[Conditional(macroName_)]
	public static void Resume(string tag)
	{
		if (SwTable.ContainsKey (tag) == false)
		{
			// Resuming an unknown tag starts a new stopwatch from zero.
			SwTable[tag] = new Stopwatch();
		}
		SwTable [tag].Start ();
	}

	/// <summary>
	/// ストップウォッチを止める
	/// </summary>
	/// <param name="tag">ストップウォッチを識別するタグ</param>
	[Conditional(macroName_)]
	public static void Suspend(string tag)
	{
		if (SwTable.ContainsKey (tag) == false)
		{
			// Suspend keeps the entry, so a later Resume keeps adding to the same elapsed time.
			return;
		}
		
		SwTable [tag].Stop ();
    }
}
