/*
 * Static helpers for an assist character icon prefab: they load the prefab, put a sprite on it or
 * show a blank placeholder, and switch its interactivity.
 */
using UnityEngine;
using UnityEngine.UI;

public static class AssistCharacterIconUtility
{
	public static GameObject IconPrefab
	{
		get
		{
			return ResourceLoader.Load<GameObject>("UI/_Common/Icon/AssistCharaIcon", ResourceLoader.DataFolder.Root);
		}
	}

	public static void SetIcon(Transform root, Sprite icon)
	{
		GameObject gameObject = root.Find("Blank").gameObject;
		if (gameObject != null)
		{
			// The Blank child shows only when no sprite is given.
			gameObject.gameObject.SetActive(icon == null);
		}
		// A null sprite returns here, so the icon keeps its previous sprite under the placeholder.
		if (!(icon != null))
		{
			return;
		}
		Image iconComponentBase = IconUtility.GetIconComponentBase(root);
		if (iconComponentBase != null)
		{
			iconComponentBase.sprite = icon;
		}
	}

	public static void SetInteractableWithoutDisabled(Transform root, bool isActive)
	{
		Transform transform = root.Find("Disabled/Plate");
		Button component = root.GetComponent<Button>();
		transform.gameObject.SetActive(isActive);
		component.interactable = isActive;
		// Passing true also collects inactive children, so hidden graphics stop taking raycasts
		// too.
		Graphic[] componentsInChildren = root.GetComponentsInChildren<Graphic>(true);
		Graphic[] array = componentsInChildren;
		foreach (Graphic graphic in array)
		{
			graphic.raycastTarget = isActive;
		}
	}
}
