/// <summary>
/// Item kinds. EnemyGroup is used for mapping, and AssistCharacter is a helper.
/// </summary>
public enum ItemType
{
	None,           // なし
	Yaorozu,        // 八百万
	Equip,          // 装備品
	Material,       // マテリアル
	MapItem,        // マップ上で使用できるアイテム
	Zenny,          // ゼニー
	EnemyGroup,     // 敵集団（マッピング用）
	EventPoint,     // イベントポイント
	WarTicket,      // 戦争参加券
	LotteryCard,    // 福引券
	SpiritBall,     // 戦魂
	PresentItem,    // プレゼントとして渡すアイテム
	AssistCharacter,// 助っ人（八百万適性者）
	Invalid,        // 不正な値
}
