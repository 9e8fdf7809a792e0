/*
 * Home screen built from the cached Home prefab, with character, home and banner components
 * attached to its children. A CanvasGroup set to alpha 0 in the constructor drives both fades.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MenuSceneHome : MenuSceneBase
{
	public MenuSceneHome(Transform parent)
	{
		this.Create(parent, this.cachedObject_.I, "Home");
		Transform parent2 = this.Root.Find("Charactor");
		parent2.gameObject.AddComponent<MenuHomeChara>();
		this.Root.gameObject.AddComponent<MenuHome>();
		this.canvas_ = this.Root.gameObject.AddComponent<CanvasGroup>();
		this.canvas_.alpha = 0f;
		Transform parent3 = this.Root.Find("Home/PosPageControl");
		MenuHomeBannerController menuHomeBannerController = parent3.gameObject.AddComponent<MenuHomeBannerController>();
		menuHomeBannerController.SetEventButton(this.Root.Find("Home/MainBtn/BtnEvent").GetComponent<Button>());
	}

	public override IEnumerator FadeIn()
	{
		this.canvas_.alpha = 0f;
		yield return new WaitUntil(() => this.UpdateAlpha(0.25f));
		yield break;
	}

	public override IEnumerator FadeOut()
	{
		this.canvas_.alpha = 1f;
		yield return new WaitUntil(() => this.UpdateAlpha(-0.25f));
		yield break;
	}

	/// <summary>
	/// Moves alpha by the step, clamps it to 0..1 and reports done at either bound. WaitUntil calls
	/// this once a frame, so a 0.25 step fades in over four frames: 0.25, 0.5, 0.75, 1.
	/// </summary>
	private bool UpdateAlpha(float addAlpha)
	{
		this.canvas_.alpha = Mathf.Clamp(this.canvas_.alpha + addAlpha, 0f, 1f);
		return this.canvas_.alpha <= 0f || this.canvas_.alpha >= 1f;
	}

	private CanvasGroup canvas_;

	private readonly starling.CachedGameObject cachedObject_ = new starling.CachedGameObject("UI/Home/Home");
}
