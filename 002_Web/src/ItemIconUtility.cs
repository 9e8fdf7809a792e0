/*
 * Helpers for generic item icons: file-name constants, lookup of the icon Image and the Blank
 * placeholder through IconUtility, sprite loaders for normal and present items, and a lazily
 * cached ImageBundle of the prefab. SetIcon writes the sprite and shows Blank when it is null.
 */
using starling;

using UnityEngine;
using UnityEngine.UI;

public static class ItemIconUtility
{
	public const string iconPrefabPath = "UI/_Common/Icon/ItemIcon";
	public const string filePrefix_ = "IconItem";

	public const string fileLotteryCard_ = "TicketGacha";
	
	public const string fileSpiritBall_ = "SpiritBall";
	
	public const string fileZenny_ = "Zenny";
	
	/// <summary>
	/// アイテムアイコンのprefab
	/// </summary>
	public static GameObject IconPrefab
	{
		get 
		{
			return ResourceLoader.Load<GameObject>(
                iconPrefabPath,
				ResourceLoader.DataFolder.Root);
		}
	}

	public class ImageBundle
	{
		public readonly UnityEngine.UI.Image iconImage_;

		public ImageBundle(Transform root)
		{
			iconImage_ = ItemIconUtility.GetIconComponent(root);
		}
	}
	
	/// <summary>
	/// 保有材料アイコンを画像からセット
	/// </summary>
	/// <param name="root"></param>
	/// <param name="itemIcon"></param>
	public static void SetIcon(Transform root, Sprite itemIcon)
	{
		// Only Blank's active state follows the sprite; the icon Image stays active even when
		// given null. Root needs both Normal/IconMask/Icon and Blank.
		var iconImage = GetIconComponent(root);
		iconImage.sprite = itemIcon;

		var blank = GetBlankComponent(root);
		blank.gameObject.SetActive(itemIcon == null);
	}

	/// <summary>
	/// 必要な要素 or 所持してる要素を取得
	/// </summary>
	/// <param name="root"></param>
	/// <param name="iconImage"></param>
	/// <returns></returns>
	public static bool GetAllComponents(Transform root, out Image iconImage)
	{
		return IconUtility.GetIconComponentBase(root, out iconImage);
	}

	/// <summary>
	/// 破片アイコンの取得
	/// </summary>
	/// <param name="root"></param>
	/// <returns></returns>
	public static Image GetIconComponent(Transform root)
	{
		return IconUtility.GetIconComponentBase(root);
	}

	/// <summary>
	/// Blankの取得
	/// </summary>
	/// <param name="root"></param>
	/// <returns></returns>
	public static RectTransform GetBlankComponent(Transform root)
	{
		return IconUtility.GetBlankComponentBase(root);
	}

	#region アイコンロード

	/// <summary>
	/// アイテム名のアイコンをロード
	/// </summary>
	/// <param name="name"></param>
	/// <returns></returns>
	public static Sprite LoadItemSprite(string name)
	{
		// The path is first resolved against the IconSprite folder by GetItemSpriteFullPath, then
		// loaded relative to Root; for name "Key" the part before resolution is
		// "Item/IconItemKey".
		return ResourceLoader.Load<Sprite>(GetItemSpriteFullPath(name), ResourceLoader.DataFolder.Root);
	}

	public static string GetItemSpriteFullPath(string name)
	{
		return ResourceLoader.GetFullPath("Item/IconItem" + name, ResourceLoader.DataFolder.IconSprite);
	}

	/// <summary>
	/// 返礼品のアイコンロード
	/// </summary>
	/// <param name="name"></param>
	/// <returns></returns>
	public static Sprite LoadPresentItemSprite(string name)
	{
		// Same two-step lookup as LoadItemSprite, but under "Communication/IconItem", so "Key"
		// becomes "Communication/IconItemKey".
		return ResourceLoader.Load<Sprite>(GetPresentItemSpriteFullPath(name), ResourceLoader.DataFolder.Root);
	}

	public static string GetPresentItemSpriteFullPath(string name)
	{
		return ResourceLoader.GetFullPath("Communication/IconItem" + name, ResourceLoader.DataFolder.IconSprite);
	}

	#endregion

	static ImageBundle imageBundle_ = null;

	public static ImageBundle GetPrefabImageBundle()
	{
		if (imageBundle_ == null)
		{
			imageBundle_ = new ImageBundle(IconPrefab.transform);
		}
		return imageBundle_;
	}

	public static CachedGameObject CreateItemStackIconCache()
	{
		// Each call builds a new CachedGameObject for Icon/ItemStackIcon under CommonUI; the
		// caller keeps the returned instance.
		return new CachedGameObject("Icon/ItemStackIcon", ResourceLoader.DataFolder.CommonUI);
	}

	/// <summary>
	/// No Disabled/Plate child is touched here; only the Button and the raycastTarget of every
	/// Graphic under root follow isActive.
	/// </summary>
	public static void SetInteractableWithoutDisabled(Transform root, bool isActive)
	{
		Button button = root.GetComponent<Button>();

		button.interactable = isActive;

		foreach(var child in root.GetComponentsInChildren<Graphic>(true))
		{
			child.raycastTarget = isActive;
		}
	}
}
