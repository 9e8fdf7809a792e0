/// <summary>
/// Kinds of ally command input; the first four each name one kind.
/// </summary>
public enum AllyCommandInputType
{
	Basic,
	Skill1,
	Skill2,
	Special,
	All,     // 現在のコマンドで表示できる種類すべて
}
