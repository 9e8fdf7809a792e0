using UnityEngine;

/// <summary>
/// The tiers rise with the value, from wood to gold.
/// </summary>
public enum MapActionTreasureBoxType
{
	Wood	= 0,	// 木箱.
	Silver	= 1,	// 銀箱.
	Gold	= 2,	// 金箱.
}
