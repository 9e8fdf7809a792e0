/*
 * Holds a deadline computed as the current local time plus a threshold in milliseconds, and
 * reports whether that deadline has passed. The constructor sets the threshold and starts the
 * first deadline.
 */
using System;


/// <summary>
/// システムの時間を設定して監視するクラス.
/// </summary>
public class MenuTimeWatcher
{
	/// <summary>監視する時間を設定する.</summary>
	/// <param name="msThreshold">ミリ秒のスレッシュホールド.</param>
	public MenuTimeWatcher(double msThreshold)
	{
		SetThreshold(msThreshold);
		Set();
	}
	
	/// <summary>監視する時間を設定する.</summary>
	public void Set()
	{
		var endTime = DateTime.Now.AddMilliseconds(threshold_);
		Set(endTime);
	}
	
	/// <summary>対象の時間を設定.</summary>
	public void Set(DateTime time)
	{
		time_ = time;
	}
	
	/// <summary>監視する時間を設定する.</summary>
	/// <param name="millisec">ミリ秒のスレッシュホールド.</param>
	public void SetThreshold(double millisec)
	{
		// Changing the threshold does not move the current deadline until Set() is called again.
		// Example: threshold 500 followed by Set() gives now plus 500 ms.
		threshold_ = millisec;
	}
	
	/// <summary>指定時間を過ぎているか.</summary>
	public bool IsOver()
	{
		return DateTime.Now.CompareTo(time_) > 0;
	}
	
	/// <summary>指定時間に達したか.</summary>
	public bool IsEqualOver()
	{
		return DateTime.Now.CompareTo(time_) >= 0;
	}
	
	/// <summary>監視する時間.</summary>
	private double threshold_;
	
	/// <summary>対象の時間.</summary>
	private DateTime time_;
}
