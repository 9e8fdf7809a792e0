/*
 * Fills skill icons: SetIcon makes the root Button non-interactable when there is one and writes
 * the sprite through ImageBundle. ImageBundle reads Normal/Icon directly, not through IconMask.
 */
using UnityEngine;
using UnityEngine.UI;

public static class SkillIconUtility
{
	/// <summary>
	/// スキルアイコンのprefab
	/// </summary>
	public static GameObject IconPrefab
	{
		get { return ResourceLoader.Load<GameObject>("UI/_Common/Icon/SkillIcon", ResourceLoader.DataFolder.Root); }
	}

	/// <summary>
	/// スキルアイコンを画像からセット
	/// </summary>
	/// <param name="root"></param>
	/// <param name="icon"></param>
	public static void SetIcon(Transform root, Sprite icon)
	{
		var iconButton = root.GetComponent<Button>();
		if(iconButton)
		{
			iconButton.interactable = false;
		}

		var imageBundle = new ImageBundle(root);
		imageBundle.iconImage_.sprite = icon;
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

	public class ImageBundle
	{
		public readonly Image iconImage_;

		public ImageBundle(Transform root)
		{
			// Find returns null when Normal/Icon is missing, so GetComponent then throws rather
			// than leaving the field null.
			iconImage_ = root.Find("Normal/Icon").GetComponent<Image>();
		}
	}
}
