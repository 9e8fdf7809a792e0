/*
 * Inbox screen: an empty InboxRoot object carrying a MenuInbox, to which FadeIn and FadeOut are
 * delegated.
 */
using System.Collections;
using UnityEngine;

public class MenuSceneInbox : MenuSceneBase
{
	public MenuSceneInbox(Transform parent)
	{
		this.Create(parent, "InboxRoot");
		this.inbox_ = this.Root.gameObject.AddComponent<MenuInbox>();
	}

	public override IEnumerator FadeIn()
	{
		yield return this.inbox_.FadeIn();
		yield break;
	}

	public override IEnumerator FadeOut()
	{
		yield return this.inbox_.FadeOut();
		yield break;
	}

	private MenuInbox inbox_;
}
