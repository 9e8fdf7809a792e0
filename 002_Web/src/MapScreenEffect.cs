using UnityEngine;

/// <summary>
/// Map screen effects, auto-numbered from FadeIn at zero.
/// </summary>
public enum MapScreenEffect
{
	FadeIn = 0,
	BlackOut,
	WhiteOut,
	Flash,
	Shake
}
