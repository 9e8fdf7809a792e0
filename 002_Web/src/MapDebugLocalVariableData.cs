/*
 * Singleton component whose TL_DEBUG-only static SET_TARGET hook has an empty body.
 */
using UnityEngine;

public class MapDebugLocalVariableData : SingletonBehaviour<MapDebugLocalVariableData>
{
	public MapDebugLocalVariableData()
	{
	}

	[System.Diagnostics.Conditional("TL_DEBUG")]
	public static void SET_TARGET(MapActionPoint a)
	{
		
	}
}
