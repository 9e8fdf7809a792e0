/// <summary>
/// 性別
/// </summary>
public enum Gender
{
	Neuter,		// 不明 or 無
	Masculine,	// 男
	Feminine,	// 女
}
