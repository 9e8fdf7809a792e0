/*
 * Introduction screen: an empty IntroductionRoot carrying a MenuTutorialIntroduction, which is
 * initialized in the constructor before any fade and then handles both fades.
 */
using System.Collections;
using UnityEngine;

public class MenuSceneIntroduction : MenuSceneBase
{
	public MenuSceneIntroduction(Transform parent)
	{
		this.Create(parent, "IntroductionRoot");
		this.intro_ = this.Root.gameObject.AddComponent<MenuTutorialIntroduction>();
		this.intro_.Initialize();
	}

	public override IEnumerator FadeIn()
	{
		yield return this.intro_.FadeIn();
		yield break;
	}

	public override IEnumerator FadeOut()
	{
		yield return this.intro_.FadeOut();
		yield break;
	}

	private MenuTutorialIntroduction intro_;
}
