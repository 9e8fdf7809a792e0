/*
 * Read-only character stats: strength, armor, HP, SP, hit count and level.
 */
using UnityEngine;

public interface ICharacterStatus
{
	int Strength { get; }
	int Armor { get; }
	int Hp { get; }
	int Sp { get; }
	int HitNum { get; }
	int Level { get; }
}
