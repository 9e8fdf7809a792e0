using UnityEngine;

/// <summary>
/// None is zero, so a default value means no attribute.
/// </summary>
public enum MapActionPointAttribute
{
	None		= 0,
	Need		= 1,	// 必須.
	Replace		= 2,	// 置換.
	Reward		= 3,	// 報酬.
	MultiMapReward	= 4,
	Center		= 5,	// センター.
	FixedPoint	= 6,	// セットアクション出現場所.
}
