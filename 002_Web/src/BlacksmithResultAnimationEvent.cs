/*
 * Forwards an animation event to the map action HUD, opening the blacksmith result only while that
 * HUD singleton is valid.
 */
using UnityEngine;

public class BlacksmithResultAnimationEvent : MonoBehaviour
{
    public void OpenBlacksmithResult()
    {
        if (SingletonBehaviour<MapActionHud>.IsValid)
        {
            SingletonBehaviour<MapActionHud>.Instance.OpenBlacksmithResult();
        }
    }
}
