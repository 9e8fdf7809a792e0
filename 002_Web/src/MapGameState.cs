using UnityEngine;

/// <summary>
/// MapItem and MapItemUse carry the same note but are separate states. Finish and the tutorial
/// dialog come after the core flow.
/// </summary>
public enum MapGameState
{
	Progress			= 0,	// 進行中(全て管理する).
	Move				= 1,	// 移動中.
	Action				= 2,	// 何かしらのアクション中.
	MapMenu				= 3,	// メニュー表示中.
	Mission				= 4,	// ミッション.
	Option				= 5,	// オプション画面.
	MapItem				= 6,	// マップアイテムを使用中.
	MapItemUse			= 7,	// マップアイテムを使用中.
	YaorozuDetail		= 8,	// やおろず情報詳細画面.
	Chat				= 9,	// チャット中.
	Finish				= 10,	// 終了.
	TutorialRelocateDialog = 11,	// チュートリアル時のリロケート案内.
}
