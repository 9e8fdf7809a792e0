using UnityEngine;

/// <summary>
/// The values are explicit, so anything that stores them by number keeps its meaning if entries are
/// reordered.
/// </summary>
public enum LikabilityType
{
	Indifference = 0,		// 無関心
	Distrust = 1,			// 不信
	Interested = 2,			// 興味
	Favor = 3,				// 好意
	Trust = 4,				// 信頼
}
