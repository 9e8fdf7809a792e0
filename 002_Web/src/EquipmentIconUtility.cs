/*
 * Loads and fills equipment icons. SetIcon writes a sprite into Normal/IconMask/Icon and swaps it
 * with the Blank placeholder. SetEquipmentReinforce drives the Normal/Lv text. GetElementImage
 * maps an Element to a named icon fetched from the MenuImageManager singleton, and a static
 * IconImageBundle lazily caches the prefab's icon Image.
 */
using starling;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class EquipmentIconUtility
{ 
	public const string filePrefix_ = "";
	
	/// <summary>
	/// 装備アイコンのprefab
	/// </summary>
	public static GameObject IconPrefab
	{
		get { return ResourceLoader.Load<GameObject>("UI/_Common/Icon/EquipmentIcon", ResourceLoader.DataFolder.Root); }
	}

	public static GameObject ElementIconPrefab
	{
		get { return ResourceLoader.Load<GameObject>("UI/_Common/Icon/ElementIcon", ResourceLoader.DataFolder.Root); }
	}

	/// <summary>
	/// Disabled/Plate, the root Button and the raycastTarget of every Graphic under root all follow
	/// isActive; both the Disabled/Plate child and the Button must exist.
	/// </summary>
	public static void SetInteractableWithoutDisabled(Transform root, bool isActive)
	{
		Transform disabled = root.Find("Disabled/Plate");
		Button button = root.GetComponent<Button>();

		disabled.gameObject.SetActive(isActive);
		button.interactable = isActive;

		foreach(var child in root.GetComponentsInChildren<Graphic>(true))
		{
			child.raycastTarget = isActive;
		}
	}

	public class IconImageBundle
	{
		public readonly UnityEngine.UI.Image equipImage_;
		public IconImageBundle(Transform root)
		{
			equipImage_ = IconUtility.GetIconComponentBase(root);
		}
	}

	/// <summary>
	/// 装備アイコンを画像からセット
	/// </summary>
	/// <param name="root"></param>
	/// <param name="equipIcon"></param>
	public static void SetIcon(Transform root, Sprite equipIcon)
	{
		var iconImageBundle = new IconImageBundle(root);
		iconImageBundle.equipImage_.sprite = equipIcon;
		iconImageBundle.equipImage_.gameObject.SetActive(equipIcon != null);

		var blank = root.Find("Blank");
		// Unlike the character icon, Blank is not optional here; a root without it throws.
		blank.gameObject.SetActive(equipIcon == null);
	}

	public static Sprite LoadIconSprite(string equipName)
	{
		// equipName fills {0} in both the folder and the file name of the path under the
		// IconSprite folder.
		return ResourceLoader.Load<Sprite>(StringExtensions.Formats("Equip/Equip/{0}/{1}{0}_Icon", equipName, string.Empty),
			ResourceLoader.DataFolder.IconSprite);
	}

	static IconImageBundle iconImageBundle_ = null;

	public static IconImageBundle GetIconPrefabImageBundle()
	{
		if(iconImageBundle_ == null)
		{
			iconImageBundle_ = new IconImageBundle(IconPrefab.transform);
		}
		return iconImageBundle_;
	}

	/// <summary>
	/// 属性アイコンの取得
	/// </summary>
	/// <param name="element"></param>
	/// <param name="typeId"></param>
	/// <returns></returns>
	public static MenuImageHolderData GetElementImage(Element element, MenuImageLoadType typeId)
	{
		MenuImageManager MenuImgMgr = Singleton<MenuImageManager>.Instance;
		string iconName = string.Empty;
		// Any element other than the five listed, None included, falls back to "IconElementNon".
		switch (element)
		{
			case Element.Dark: iconName = "IconElementDark"; break;
			case Element.Fire: iconName = "IconElementFire"; break;
			case Element.Leaf: iconName = "IconElementLeaf"; break;
			case Element.Light: iconName = "IconElementLight"; break;
			case Element.Water: iconName = "IconElementWater"; break;
			default: iconName = "IconElementNon"; break;
		}
		return MenuImgMgr.GetIconElement(iconName, typeId);
	}

	public static void SetEquipmentReinforce(Transform root, int reinforceLv)
	{
		GameObject lvGo = root.Find("Normal/Lv").gameObject;
		// The label is hidden for levels of 0 or less but its text is still written, so 0 puts "0"
		// into the hidden label.
		lvGo.SetActive(reinforceLv > 0);
		TextMeshProUGUI text = lvGo.GetComponent<TextMeshProUGUI>();
		text.text = reinforceLv.ToString();
	}

}
