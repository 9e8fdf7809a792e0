/*
 * Exposes a fixed pixels-per-unit constant of 100 as a static property.
 */
using UnityEngine;

public static class CanvasExtensions
{
	public static float PixelPerUnit
	{
		get { return 100f; }
	}
}
