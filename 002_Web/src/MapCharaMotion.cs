/*
 * Map character motions, auto-numbered from ShakeH at zero.
 */
using UnityEngine;

public enum MapCharaMotion
{
	ShakeH = 0,
	ShakeV,
	Jump,
	JumpDouble
}
