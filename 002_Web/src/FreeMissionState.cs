/// <summary>
/// Free mission progress, with explicit values from no mission to finished.
/// </summary>
public enum FreeMissionState
{
	NoMission = 0,
	Progress = 1,
	Finished = 2,
}
