/// <summary>
/// Clear only sets an achievement flag.
/// </summary>
public enum MissionType
{
	Free		= 0,	// 自由ミッション.
	Main		= 1,	// メインミッション.
	Clear		= 2,	// 達成フラグのみ.
}
