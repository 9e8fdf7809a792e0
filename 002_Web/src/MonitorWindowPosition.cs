/// <summary>
/// Top is zero and is the default.
/// </summary>
public enum MonitorWindowPosition
{
    Top		= 0,	// 上部.
    Bottom	= 1,	// 下部.
}
