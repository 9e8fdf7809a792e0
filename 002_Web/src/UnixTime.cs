using UnityEngine;
using System;

/// <summary>
/// UNIXタイムクラス .
/// </summary>
public static class UnixTime
{
	/// <summary>
	/// Epoch as UTC, so results do not depend on the local time zone.
	/// </summary>
	private static readonly System.DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	/// <summary>
	/// 現在の時刻をUnixTimeで返します.
	/// </summary>
	/// <returns>The now.</returns>
	public static long Now()
	{
		return FromDateTime(DateTime.UtcNow);
	}

	/// <summary>
	/// UNIXタイム時刻をローカルTimeに変換
	/// </summary>
	/// <returns>The unix time.</returns>
	/// <param name="unixTime">Unix time.</param>
	public static DateTime FromUnixTime(long unixTime)
	{
		// Result is local time; convert back with FromDateTime.
		return UNIX_EPOCH.AddSeconds(unixTime).ToLocalTime();
	}

	/// <summary>
	/// DateTime からUnixTime.
	/// </summary>
	/// <param name="dateTime">Date time.</param>
	public static long FromDateTime(DateTime dateTime)
	{
		// Kind Unspecified is treated as local by ToUniversalTime.
		double ToUnixTime = (dateTime.ToUniversalTime() - UNIX_EPOCH).TotalSeconds;
		// The cast drops fractional seconds toward zero, so 1.9 seconds gives 1.
		long unitTime = (long)ToUnixTime;
		return unitTime;
	}
}
