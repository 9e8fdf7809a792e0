/// <summary>
/// Plain holder for attack, defense and base hit count values.
/// </summary>
public class ExtendStatus
{
	/// <summary>基礎攻撃力</summary>
	public int strength_;

	/// <summary>基礎防御力</summary>
	public int armor_;

	/// <summary>基底ヒット数</summary>
	public int hitNum_;

}
