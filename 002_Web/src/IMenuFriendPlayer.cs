/*
 * A friend player display with a per-frame update, coroutine fades in and out, and destroy.
 */
using System.Collections;

public interface IMenuFriendPlayer
{
	void Update();
	IEnumerator FadeIn();
	IEnumerator FadeOut();
	void Destroy();
}
