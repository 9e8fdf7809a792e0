/*
 * Menu entry that only returns the player to the title. The constructor schedules GotoTitle on a
 * coroutine component added to the parent, and both fades just yield one frame.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuSceneGotoTitle : MenuSceneBase
{
	public MenuSceneGotoTitle(Transform parent)
	{
		MenuCoroutineComponent menuCoroutineComponent = parent.gameObject.AddComponent<MenuCoroutineComponent>();
		menuCoroutineComponent.SetCoroutine(new MenuCoroutineFunc(new MenuCoroutineFunc.DelegateFunc(this.GotoTitle)));
	}

	private IEnumerator GotoTitle()
	{
		if (SingletonBehaviour<FadeManager>.IsValid)
		{
			SingletonBehaviour<FadeManager>.Instance.gameObject.SetActive(true);
			SingletonBehaviour<FadeManager>.Instance.StartFadeRequest(FadeManager.FadeType.FADE_OUT, 0.25f);
			// One frame passes before IsFading is polled. With no valid FadeManager, the title
			// loads at once without a fade.
			yield return null;
			yield return new WaitWhile(() => SingletonBehaviour<FadeManager>.Instance.IsFading);
		}
		ResourceLoader.LoadMainScene(ResourceLoaders.MainScene.Title, LoadSceneMode.Single).Subscribe<Unit>();
		yield break;
	}

	public override IEnumerator FadeIn()
	{
		yield return null;
		yield break;
	}

	public override IEnumerator FadeOut()
	{
		yield return null;
		yield break;
	}
}
