/*
 * Event screen: an empty EventRoot object carrying a MenuEventManager, to which FadeIn and FadeOut
 * are delegated.
 */
using System.Collections;
using UnityEngine;

public class MenuSceneEvent : MenuSceneBase
{
	public MenuSceneEvent(Transform parent)
	{
		this.Create(parent, "EventRoot");
		this.manager_ = this.Root.gameObject.AddComponent<MenuEventManager>();
	}

	public override IEnumerator FadeIn()
	{
		yield return this.manager_.FadeIn();
		yield break;
	}

	public override IEnumerator FadeOut()
	{
		yield return this.manager_.FadeOut();
		yield break;
	}

	private MenuEventManager manager_;
}
