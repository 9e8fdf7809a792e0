using UnityEngine;

/// <summary>
/// Map orientation choice: NorthUp at zero, otherwise Custom at one.
/// </summary>
public enum MapOrientationMode
{
	NorthUp,
	Custom
}
