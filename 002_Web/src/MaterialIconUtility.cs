/*
 * Material icon helpers: sprites load from "Material/" under IconSprite and are written into
 * Normal/IconMask/Icon through ImageBundle. The Button and raycast state are set from needed and
 * held counts.
 */
using starling;

using UnityEngine;
using UnityEngine.UI;

public static class MaterialIconUtility
{
	/// <summary>
	/// 所持材料アイコンのprefab
	/// </summary>
	public static GameObject IconPrefab
	{
		get { return ResourceLoader.Load<GameObject>("UI/_Common/Icon/MaterialIcon", ResourceLoader.DataFolder.Root); }
	}

	public static void SetInteractableWithoutDisabled(Transform root, bool isActive)
	{
		Button button = root.GetComponent<Button>();

		button.interactable = isActive;

		foreach(var child in root.GetComponentsInChildren<Graphic>(true))
		{
			child.raycastTarget = isActive;
		}
	}

	/// <summary>
	/// Everything is switched on first. When need exceeds have, only the Button turns
	/// non-interactable and Graphics keep raycasting; otherwise the second call switches off the
	/// Button and every raycastTarget, so need 3 and have 5 leave the icon fully non-interactive.
	/// </summary>
	public static void SetInteractable(Transform root, int need, int have)
	{
		SetInteractableWithoutDisabled(root, true);

		if(need > have)
		{
			Button button = root.GetComponent<Button>();
			button.interactable = false;
		}
		else
		{
			SetInteractableWithoutDisabled(root, false);
		}
	}

	public class ImageBundle
	{
		public readonly Image itemImage_;

		public ImageBundle(Transform root)
		{
			itemImage_ = IconUtility.GetIconComponentBase(root);
		}
	}
	
	/// <summary>
	/// 保有材料アイコンを画像からセット
	/// </summary>
	/// <param name="root"></param>
	/// <param name="itemIcon"></param>
	public static void SetIcon(Transform root, Sprite itemIcon)
	{
		var imageBundle = new ImageBundle(root);

		// No Blank toggle here; a null sprite just clears the Image.
		imageBundle.itemImage_.sprite = itemIcon;
	}

	/// <summary>
	/// 材料アイコンをロードする
	/// </summary>
	/// <param name="iconName"></param>
	/// <param name="element"></param>
	/// <param name="icon"></param>
	/// <returns>ロードに失敗したらfalse</returns>
	public static bool LoadAllMateriallSprite(string iconName, Element element, out Sprite icon)
	{
		icon = LoadMaterialIcon(iconName);

		// True only when LoadMaterialIcon returned a non-null sprite.
		return icon != null;
	}

	/// <summary>
	/// 材料アイコンのロード
	/// </summary>
	/// <param name="iconName"></param>
	/// <returns></returns>
	public static Sprite LoadMaterialIcon(string iconName)
	{
		return ResourceLoader.Load<Sprite>("Material/" + iconName, ResourceLoader.DataFolder.IconSprite);
	}

	static ImageBundle imageBundle_ = null;

	public static ImageBundle GetPrefabImageBundle()
	{
		if(imageBundle_ == null)
		{
			imageBundle_ = new ImageBundle(IconPrefab.transform);
		}
		return imageBundle_;
	}
}
