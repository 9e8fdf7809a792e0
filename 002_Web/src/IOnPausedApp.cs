/*
 * Coroutine handlers for maintenance, two numbered resource update cases, a forced app update and
 * unauthorized access.
 */
using UnityEngine;
using System.Collections;

public interface IOnPausedApp
{
	IEnumerator OnMaintenance();
	IEnumerator OnResourceUpdate425();
	IEnumerator OnResourceUpdate426();
	IEnumerator OnForceAppUpdate();
	IEnumerator OnUnauthorized();
}
