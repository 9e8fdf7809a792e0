/// <summary>
/// The names differ from the notes beside them, so match entries by their value.
/// </summary>
public enum QuestType
{
	Story 			= 0,	// ストーリークエスト.
	Event			= 1,	// イベントクエスト.
	NormalMulti		= 2,	// バリアブルエリアクエスト.
	ShortMapMulti	= 3,	// ナロウエリアクエスト.
	LongMapMulti	= 4,	// コラボクエスト.
	Free			= 5,
}
