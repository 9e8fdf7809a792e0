using UnityEngine;

/// <summary>
/// This is shifted by one from MapActionType because None takes zero. Battle is 1 here but 0 there.
/// </summary>
public enum MapActionPointType
{
	None			= 0,
	Battle			= 1,	// バトル.
	TreasureBox		= 2,	// 宝箱.
	Gathering		= 3,	// 採集.
	Shop			= 4,	// 道具屋.
	Inn				= 5,	// 宿屋.
	Blacksmith		= 6,	// 武器屋.
	Enhance			= 7,	// 錬成屋.
	Pharmacy		= 8,	// 薬草.
	Npc				= 9,	// NPC.
	Communication	= 10,	// 通信ユーザ.
	MultiBattle		= 11,	// マルチバトル.
	MultiTreasureBox = 12,	// マルチ宝箱.
	MultiNpc		= 13,	// マルチNPC.
}
