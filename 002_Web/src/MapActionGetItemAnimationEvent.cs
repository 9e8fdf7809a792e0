/*
 * Animation event receiver that opens the HUD's get-item window, doing nothing when no valid HUD
 * instance exists.
 */
using UnityEngine;

/// <summary>
/// アイテムのアニメーション用コールバック
/// </summary>
public class MapActionGetItemAnimationEvent : MonoBehaviour
{
	// アニメーション Event
	public void OpenGetItem()
	{
		if (SingletonBehaviour<MapActionHud>.IsValid == false)
			return;
		SingletonBehaviour<MapActionHud>.Instance.OpenGetItemWindow();
	}
}
