/*
 * Multi play screen: an empty MultiPlayRoot object carrying a MenuMultiPlayRoom, to which both
 * fades are delegated.
 */
using System.Collections;
using UnityEngine;

public class MenuSceneMultiPlay : MenuSceneBase
{
	public MenuSceneMultiPlay(Transform parent)
	{
		this.Create(parent, "MultiPlayRoot");
		this.room_ = this.Root.gameObject.AddComponent<MenuMultiPlayRoom>();
	}

	public override IEnumerator FadeIn()
	{
		yield return this.room_.FadeIn();
		yield break;
	}

	public override IEnumerator FadeOut()
	{
		yield return this.room_.FadeOut();
		yield break;
	}

	private MenuMultiPlayRoom room_;
}
