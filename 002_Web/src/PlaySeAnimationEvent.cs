/*
 * Lets an animation event play a sound effect through AudioManager.
 */
using UnityEngine;

public class PlaySeAnimationEvent : MonoBehaviour
{
	public void PlaySe(Se se)
	{
		AudioManager.PlaySe(se);
	}
}
