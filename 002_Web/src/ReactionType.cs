/*
 * Reaction kinds, NoReaction at zero, then auto-numbered in order.
 */
using UnityEngine;

public enum ReactionType
{
	NoReaction = 0,
	BasicReaction,
	DamageSoft,
	DamageHard,
	KnockBack,
};
