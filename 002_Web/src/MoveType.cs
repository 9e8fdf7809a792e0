/*
 * Movement kinds, NoMove at zero, then auto-numbered in declared order.
 */
using UnityEngine;

public enum MoveType
{
	NoMove = 0,
	BasicMove,
	Direct,
	ShortJump,
	LongJump,
	Warp,
	OneStep,	// 1マスだけ歩く.
	EnemyNearEnemyShortJump,
}
