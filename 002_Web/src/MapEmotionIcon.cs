/*
 * Emotion icons for the map, None at zero, then auto-numbered.
 */
using UnityEngine;

public enum MapEmotionIcon
{
	None = 0,
	Surprised,
	Question,
	Yes,
	No,
	Heart,
	Twinkle,
	Tear,
	Angry,
	Sweat,
	Worry,
	Down,
	FlashBulb,
}
