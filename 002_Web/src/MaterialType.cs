using UnityEngine;

/// <summary>
/// The gathering materials run from 4 to 7 in the order of MapActionGatheringType.
/// </summary>
public enum MaterialType
{
	// ギルド基本素材以外は下へ.
    None		= 0,
    Element		= 1,
	Event		= 2,
	LocalSplit	= 3,	// 筑波地域分割.
	Mining		= 4,	// 採掘採取.
	Fishing		= 5,	// 釣り採取.
	InsectCatch	= 6,	// 虫取り採取.
	HoleDig		= 7,	// 穴堀り採取.
}
