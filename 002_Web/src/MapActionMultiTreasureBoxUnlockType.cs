using UnityEngine;

/// <summary>
/// The value decides which condition unlocks a multi treasure box.
/// </summary>
public enum MapActionMultiTreasureBoxUnlockType
{
	PeopleCount	= 0,	// 集まった人数.
	ItemPossession		= 1,	// アイテムを持っている.
	Zenny		= 2,	// ゼニー.
}
