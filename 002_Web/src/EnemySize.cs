/// <summary>
/// Enemy sizes. S is the smallest, with no size class.
/// </summary>
public enum EnemySize
{
	S,             // 無し
	M,             // 小
	L,             // 中
	LL,            // 大
}
