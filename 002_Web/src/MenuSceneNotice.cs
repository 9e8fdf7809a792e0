/*
 * Notice screen: an empty NoticeRoot object carrying a MenuNotice, to which FadeIn and FadeOut are
 * delegated.
 */
using System.Collections;
using UnityEngine;

public class MenuSceneNotice : MenuSceneBase
{
	public MenuSceneNotice(Transform parent)
	{
		this.Create(parent, "NoticeRoot");
		this.notice_ = this.Root.gameObject.AddComponent<MenuNotice>();
	}

	public override IEnumerator FadeIn()
	{
		yield return this.notice_.FadeIn();
		yield break;
	}

	public override IEnumerator FadeOut()
	{
		yield return this.notice_.FadeOut();
		yield break;
	}

	private MenuNotice notice_;
}
