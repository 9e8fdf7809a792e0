using UnityEngine;

/// <summary>
/// This has no None entry, so zero already means Battle.
/// </summary>
public enum MapActionType
{
	Battle			= 0,	// バトル.
	TreasureBox		= 1,	// 宝箱.
	Gathering		= 2,	// 採集ポイント.
	Shop			= 3,	// 道具屋.
	Inn				= 4,	// 宿屋.
	Blacksmith		= 5,	// 武器屋.
	Enhance			= 6,	// 錬成.
	Pharmacy		= 7,	// 薬草の採集.
	Npc				= 8,	// NPC
	Communication	= 9,	// 通信ユーザ.
	MultiBattle		= 10,	// マルチバトル.
	MultiTreasureBox= 11,	// マルチ宝箱.
	MultiNpc		= 12,	// マルチNPC.
}
