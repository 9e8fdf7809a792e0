/*
 * Internal notification kinds: Mission at zero, Multi at one.
 */
using UnityEngine;

internal enum NotifType
{
	Mission,
	Multi,
}
