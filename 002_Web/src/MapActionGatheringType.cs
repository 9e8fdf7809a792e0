/*
 * Four gathering kinds for map actions, numbered zero to three.
 */
using UnityEngine;

public enum MapActionGatheringType
{
	Mining		= 0,
	Fishing		= 1,
	InsectCatch	= 2,
	HoleDig		= 3,
}
