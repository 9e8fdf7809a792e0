/*
 * Tutorial arrow styles Normal, Tap and LongTap, numbered zero to two.
 */
using UnityEngine;

public enum TutorialArrowType
{
	Normal,
	Tap,
	LongTap,
}
