/*
 * Effect kinds attachable to a map character; zero means none.
 */
using UnityEngine;

public enum MapCharaAttachEffectType
{
	None			= 0,
	Aragami_Weak	= 1,
	Aragami_Strong	= 2
}
