/*
 * Loads the DebugParam asset from Resources on first use and caches it, exposing its revision
 * number.
 */
using UnityEngine;

/// <summary>
/// デバッグパラメータ
/// </summary>
public class DebugParam : ScriptableObject
{
	public int svnRevision_;

	private static DebugParam instance_;
	public static DebugParam Get()
	{
		if(instance_ == null)
		{
			instance_ = Resources.Load<DebugParam>("DebugParam");
		}
		return instance_;
	}
}
