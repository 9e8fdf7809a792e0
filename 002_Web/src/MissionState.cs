/// <summary>
/// Mission status values, from None at zero to New at four.
/// </summary>
public enum MissionState
{
	None		= 0,
	Updated		= 1,
	Replaced	= 2,
	Achieved	= 3,
	New			= 4,
}
