/*
 * Gacha screen: an empty GachaRoot object carrying a MenuGachaManager, to which both fade
 * coroutines are delegated.
 */
using System.Collections;
using UnityEngine;

public class MenuSceneGacha : MenuSceneBase
{
	public MenuSceneGacha(Transform parent)
	{
		this.Create(parent, "GachaRoot");
		this.manager_ = this.Root.gameObject.AddComponent<MenuGachaManager>();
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

	private MenuGachaManager manager_;
}
