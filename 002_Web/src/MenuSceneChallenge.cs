/*
 * Challenge screen: an empty ChallengeRoot object carrying a MenuChallengeManager, to which both
 * fades are delegated.
 */
using System.Collections;
using UnityEngine;

public class MenuSceneChallenge : MenuSceneBase
{
	public MenuSceneChallenge(Transform parent)
	{
		this.Create(parent, "ChallengeRoot");
		this.inbox_ = this.Root.gameObject.AddComponent<MenuChallengeManager>();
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

	private MenuChallengeManager inbox_;
}
