/*
 * Gives the Transform of the next event reward position.
 */
using UnityEngine;

public interface IMenuEventRewardPosNext
{
	Transform PosNextReward();
}
