/*
 * Receives the point count needed for an event reward.
 */
using UnityEngine;

public interface IMenuEventRewardSetPoint
{
	void SetNeedPoint(int needPoint);
}
