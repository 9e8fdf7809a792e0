/*
 * Free map selection screen. It instantiates the cached FreeMapBefore prefab under an empty root
 * and adds a MenuFreeMapSelect that handles both fades.
 */
using System.Collections;
using UnityEngine;

public class MenuSceneFreeMapSelect : MenuSceneBase
{
	public MenuSceneFreeMapSelect(Transform parent)
	{
		this.Create(parent, "FreeMapSelectRoot");
		MenuInstantiateObject.Instantiate(this.Root, this.cachedQuest_.I, "FreeMapBefore");
		this.freeMapSelect_ = this.Root.gameObject.AddComponent<MenuFreeMapSelect>();
		// The scene must contain an object named Main Camera. Its Camera is handed to the
		// selector.
		GameObject gameObject = GameObject.Find("Main Camera");
		this.freeMapSelect_.camera_ = gameObject.GetComponent<Camera>();
	}

	public override IEnumerator FadeIn()
	{
		yield return this.freeMapSelect_.FadeIn();
		yield break;
	}

	public override IEnumerator FadeOut()
	{
		yield return this.freeMapSelect_.FadeOut();
		yield break;
	}

	private MenuFreeMapSelect freeMapSelect_;

	private readonly starling.CachedGameObject cachedQuest_ = new starling.CachedGameObject("UI/BattleSelect/FreeMapBefore");
}
