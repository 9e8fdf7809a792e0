/*
 * Keeps one display-only icon per ItemType under one parent, created on first request from
 * IconUtility.LoadIconPrefab and reused afterwards. SetItem shows the icon for the given type,
 * hides the one shown before and fills it through IconUtility.SetIconSprite. Initialize must run
 * first, since new icons are parented to parent_.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アイテム一覧に返礼品などを表示する用
/// </summary>
public class ItemIcon
{
	Transform parent_;

	/// <summary>
	/// キャッシュ的なもの
	/// </summary>
	Dictionary<ItemType, GameObject> iconList_ = new Dictionary<ItemType, GameObject>();

	public GameObject LastSelectIcon { get; private set; }

	public void Initialize(Transform parent)
	{
		parent_ = parent;
	}

	public void SetItem(ItemType itemType, ItemData itemData)
	{
		var icon = GetOrCreateIcon(itemType);

		if(LastSelectIcon != icon && LastSelectIcon != null)
		{
			LastSelectIcon.SetActive(false);
		}
		// Stored even when null, so an unsupported type leaves nothing shown and the next call has
		// nothing to hide.
		LastSelectIcon = icon;

		if(icon == null)
		{
			return;
		}

		icon.SetActive(true);

		IconUtility.SetIconSprite(icon.transform, itemType, itemData);
	}

	GameObject GetOrCreateIcon(ItemType itemType)
	{
		GameObject returnObj = iconList_.GetValueOrDefault(itemType);

		if(returnObj != null)
		{
			return returnObj;
		}

		var go = IconUtility.LoadIconPrefab(itemType);

		if(go != null)
		{
			returnObj = Object.Instantiate(go, parent_, false);
			FillScale(parent_, returnObj.transform);
			// The Button is disabled so list icons ignore clicks; the prefab must carry a Button.
			returnObj.GetComponent<Button>().enabled = false;
			iconList_[itemType] = returnObj;
		}

		return returnObj;
	}

	public static void FillScale(Transform parent, Transform icon)
	{
		var parentRect = parent.GetComponent<RectTransform>();
		var iconRect = icon.GetComponent<RectTransform>();
		// Uniform fit inside parent: a 200x100 parent and a 100x100 icon give ratios 2 and 1, so
		// the icon gets scale 1.
		var raito = new Vector2(
			parentRect.rect.size.x / iconRect.rect.size.x,
			parentRect.rect.size.y / iconRect.rect.size.y);

		iconRect.SetLocalScale2D(Vector2.one * Mathf.Min(raito.x, raito.y));
	}

}
