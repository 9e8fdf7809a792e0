using UnityEngine;

/// <summary>
/// 種族.
/// </summary>
public enum Tribe
{
	None		= 0,
	Samurai		= 1,	// 士族.
	Entertainer	= 2,	// 芸族.
	Artist		= 3,	// 師族.
	Scholar		= 4,	// 学族.
	Priest		= 5,	// 神族.
	Superman	= 6,	// 勇族.
	Soldier		= 7,	// 兵族.
	Ninja		= 8,	// 忍族.
	Myth		= 9,	// 伝族.
	Ogre		= 10,	// 鬼族.
	Yokai		= 11,	// 妖族.
	Ghost		= 12,	// 霊族.
	Beast		= 13,	// 獣族.
	Fairy		= 14,	// 精族.
	Ryugu		= 15,	// 竜族.
	Mechanism	= 16,	// 機族.
	Insect		= 17,	// 虫族.
	Human		= 18,	// 人族.
	God			= 19,	// 神様.
}
