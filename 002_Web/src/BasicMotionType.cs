/// <summary>
/// Basic motion states, running from Idle to the final DeadEnd state.
/// </summary>
public enum BasicMotionType
{
	Idle,
	Asphyxial,
	Dead,
	DeadEnd,
}
