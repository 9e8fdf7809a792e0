/// <summary>
/// The Count entries are counts, while PurifyPoint, Zenny and MoveDistance are amounts. Entries 1
/// and 2 depend on the game id, and entries 18 and 19 are the same counts across every game id.
/// </summary>
public enum MissionClearType
{
	// ミッション
	MainMissionCount	= 0,	// メインミッション達成回数.
	BattleWinCount		= 1,	// バトル勝利回数.(※gameidに紐づく).
	TreasureBoxOpenCount = 2,	// 宝箱開封回数.(※gameidに紐づく).
	GatheringCount		= 3,	// 採集行動回数.
	MiningCount			= 4,	// 採掘回数.
	FishingCount		= 5,	// 釣り回数.
	InsectCatchCount	= 6,	// 虫取り回数.
	HoleDigCount		= 7,	// 穴掘り回数.
	BuyCount			= 8,	// 買い物回数.
	SleepCount			= 9,	// 野営回数.
	PurifyPoint			= 10,	// 浄化ポイント数.
	Zenny				= 11,	// ゼニー獲得数.
	QuestVariable		= 12,	// クエスト変数参照.
	MapItemCount		= 13,	// マップアイテム使用回数.
	MaterialCount		= 14,	// エレメント素材獲得回数.
	MoveDistance		= 15,	// 移動距離.
	MultiTreasureBoxOpenCount = 16,	// マルチ宝箱開封回数.
	MultiBattleWinCount	= 17,	// マルチバトル勝利回数.
	AllTreasureBoxOpenCount = 18,// 宝箱開封回数(ゲームID関わらず).
	AllBattleWinCount	= 19,	// バトル勝利回数(ゲームID関わらず).
}
