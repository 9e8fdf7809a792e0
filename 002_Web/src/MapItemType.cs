using UnityEngine;

/// <summary>
/// The gathering items run from 3 to 6 in the same order as MapActionGatheringType, offset by 3.
/// The Quest entries are quest-only variants of the items above them.
/// </summary>
public enum MapItemType
{
	HpHeal			= 0,	// HP回復.
	SpHeal			= 1,	// SP回復.
	HpSpHeal		= 2,	// HPSP回復.
	Mining			= 3,	// 採掘.
	Fishing			= 4,	// 釣.
	InsectCatch		= 5,	// 虫取.
	HoleDig			= 6,	// 穴掘.
	Quest			= 7,	// クエスト.
	MapPiece		= 8,	// マップのかけら.
	KeyItem			= 9,	// キーアイテム.
	TreasureBoxKey	= 10,	// 宝箱を開ける鍵.
	Variable		= 11,	// 変数がいじれるアイテム.
	QuestVariable	= 12,	// クエスト変数がいじれるアイテム.
	Abnormal		= 13,	// 任意の状態異常.	
	Ability			= 14,	// アビリティを覚えられる.
	CreateAp		= 15,	// アクションポイント生成.
	QuestCreateAp	= 16,	// クエスト専用アクションポイントを生成.
}
