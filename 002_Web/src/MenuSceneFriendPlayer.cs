/*
 * Friend screen: an empty FriendRoot object carrying a MenuFriendPlayerManager, to which FadeIn
 * and FadeOut are delegated.
 */
using System.Collections;
using UnityEngine;

public class MenuSceneFriendPlayer : MenuSceneBase
{
	public MenuSceneFriendPlayer(Transform parent)
	{
		this.Create(parent, "FriendRoot");
		this.mngr_ = this.Root.gameObject.AddComponent<MenuFriendPlayerManager>();
	}

	public override IEnumerator FadeIn()
	{
		yield return this.mngr_.FadeIn();
		yield break;
	}

	public override IEnumerator FadeOut()
	{
		yield return this.mngr_.FadeOut();
		yield break;
	}

	private MenuFriendPlayerManager mngr_;
}
