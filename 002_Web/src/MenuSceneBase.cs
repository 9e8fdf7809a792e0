/*
 * Base for menu screens. Each screen owns one root GameObject, made by either Create overload and
 * exposed as Root, and supplies its own fade-in and fade-out coroutines.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class MenuSceneBase
{
	public abstract IEnumerator FadeIn();

	public abstract IEnumerator FadeOut();

	public Transform Root
	{
		get
		{
			// object_ is null before Create and after Destroy.
			return this.object_.transform;
		}
	}

	public void Create(Transform parent, GameObject origin, string name)
	{
		this.object_ = MenuInstantiateObject.Instantiate(parent, origin, name);
	}

	public void Create(Transform parent, string name)
	{
		this.object_ = new GameObject(name);
		RectTransform rectTransform = this.object_.AddComponent<RectTransform>();
		rectTransform.SetParent(parent);
		rectTransform.localPosition = new Vector3(0f, 0f, 0f);
		rectTransform.localScale = new Vector3(1f, 1f, 1f);
	}

	public void Destroy()
	{
		UnityEngine.Object.Destroy(this.object_);
		this.object_ = null;
	}

	private GameObject object_;
}
