/*
 * Two blacksmith variants for a map action, numbered from zero.
 */
using UnityEngine;

public enum MapActionBlacksmithType
{
	BlacksmithA = 0,		// ヴァルカン.
	BlacksmithB = 1,	// セト.
}
