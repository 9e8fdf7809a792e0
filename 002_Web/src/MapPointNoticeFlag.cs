/*
 * Serializable bit flags for kinds of map point notice; values combine with bitwise OR.
 */
using UnityEngine;

[System.Flags]
[System.Serializable]
public enum MapPointNoticeFlag
{
	None			= 0,
	Scenario		= 0b0000001,
	Battle			= 0b0000010,
	Mining			= 0b0000100,
    Fishing         = 0b0001000,
    InsectCatch     = 0b0010000,
    Shop            = 0b0100000,
    Inn             = 0b1000000,
    TreasureBox     = 0b10000000,
    Mission         = 0b100000000,
    ShowNear        = 0b1000000000,
    FarAwayUnknown  = 0b10000000000,
	Guide           = 0b100000000000,
	Blacksmith      = 0b1000000000000,
	Enhance			= 0b10000000000000,
	Communication	= 0b100000000000000,
	/// <summary>
	/// (1 &lt;&lt; 15) - 1 is 32767, setting bits 0 to 14, so All covers every named flag.
	/// </summary>
	All             = (1 << 15) - 1,
};
