/*
 * Builds and fills character icon UI from a shared prefab whose Images sit at Normal/Frame,
 * Normal/Plate and Normal/IconMask/Icon. The parameter overload of SetIcon loads the character,
 * frame and plate sprites from id, element and rarity, then hands them to the sprite overload. The
 * sprite overload finds the Images through ImageBundle and switches the UR RareEffect and the
 * Blank placeholder. CreateCharaIcon instantiates the prefab, plus an optional highlight, for a
 * CharaIconController.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class CharaIconUtility
{
	/// <summary>
	/// キャラクターアイコンのprefab
	/// </summary>
	public static GameObject IconPrefab
	{
		get
		{
			// Each read calls ResourceLoader.Load again; the property keeps no reference of its
			// own.
			return ResourceLoader.Load<GameObject>(
				"UI/_Common/Icon/CharaIcon", ResourceLoader.DataFolder.Root);
		}
	}

	/// <summary>
	/// The Disabled/Plate child, the root Button and the raycastTarget of every Graphic under root,
	/// inactive ones included, all follow isActive. Root must have both a Disabled/Plate child and
	/// a Button, or the dereferences throw.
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

	/// <summary>
	/// キャラアイコンを画像からセット
	/// </summary>
	/// <param name="root"></param>
	/// <param name="charaIcon"></param>
	/// <param name="frameIcon"></param>
	/// <param name="plateIcon"></param>
	/// <returns>アイコンのセットに失敗した際にfalse</returns>
	/// <param name="isUR">UR演出を表示するかどうか</param>
	public static bool SetIcon(Transform root, Sprite charaIcon, Sprite frameIcon, Sprite plateIcon = null, bool isUR = false)
	{
		var imageBundle = new ImageBundle(root);

		// All three Images must be found; if any is missing, nothing is changed and false is
		// returned.
		if (!imageBundle.IsValid) return false;

		imageBundle.charaImage_.sprite = charaIcon;
		imageBundle.frameImage_.sprite = frameIcon;
		imageBundle.plateImage_.sprite = plateIcon;

		// Each Image is hidden when its sprite is null, so leaving plateIcon at its default hides
		// Normal/Plate.
		imageBundle.charaImage_.gameObject.SetActive(charaIcon != null);
		imageBundle.frameImage_.gameObject.SetActive(frameIcon != null);
		imageBundle.plateImage_.gameObject.SetActive(plateIcon != null);

		// RareEffect and Blank are optional and skipped when absent; Blank is shown exactly when
		// there is no character sprite.
		var rareEffect = root.Find("Normal/RareEffect");
		if (rareEffect != null)
		{
			rareEffect.gameObject.SetActive(isUR);
		}

		var blank = root.Find("Blank");
		if (blank != null)
		{
			blank.gameObject.SetActive(charaIcon == null);
		}

		return true;
	}

	/// <summary>
	/// キャラアイコンをパラメータからセット
	/// </summary>
	/// <param name="root"></param>
	/// <param name="yaorozuId"></param>
	/// <param name="element"></param>
	/// <param name="rare"></param>
	public static void SetIcon(Transform root, int yaorozuId, Element element, RarityValue.Type rare)
	{
		var charaSprite = ResourceLoader.Load<Sprite>(yaorozuId, ResourceLoader.DataFolder.ChaIcon);
		var frameSprite = LoadCharaFrameSprite(element, rare);
		Sprite plateSprite = LoadCharaPlateSprite(rare);

		// Only UR turns on the rare effect; SR gets the rare plate but no effect. The bool from
		// the sprite overload is not passed on.
		SetIcon(root, charaSprite, frameSprite, plateSprite, rare == RarityValue.Type.UR);
	}

	/// <summary>
	/// キャラアイコンのprefabを取得
	/// </summary>
	/// <returns></returns>
	public static GameObject LoadCharaIconPrefab()
	{
		return ResourceLoader.Load<GameObject>(
			"UI/_Common/Icon/CharaIcon", ResourceLoader.DataFolder.Root);
	}

	/// <summary>
	/// キャラ用のフレームSpriteをロード
	/// </summary>
	/// <param name="element"></param>
	/// <param name="rare"></param>
	/// <returns></returns>
	public static Sprite LoadCharaFrameSprite(Element element, RarityValue.Type rare)
	{
		// For Water and a rarity whose int value is 1, the path becomes "Cha/IconFrameChaWater00";
		// with Element.None and RarityValue.Type.None it is just "Cha/IconFrameCha".
		string path = string.Format("Cha/IconFrameCha{0}", IconUtility.GetFrameOrPlateNameSuffix(element, rare));
		return ResourceLoader.Load<Sprite>(path, ResourceLoader.DataFolder.IconSprite);
	}

	/// <summary>
	/// キャラ用のプレートSpriteをロード
	/// </summary>
	/// <param name="rare"></param>
	/// <returns></returns>
	public static Sprite LoadCharaPlateSprite(RarityValue.Type rare)
	{
		// SR and UR share "IconChaPlateRare", R uses "IconChaPlateNormal", and any other rarity
		// keeps "IconChaPlate", so SR loads "Cha/IconChaPlateRare".
		var plateResourceName = "IconChaPlate";
		switch (rare)
		{
			case RarityValue.Type.SR:
			case RarityValue.Type.UR:
				plateResourceName = "IconChaPlateRare";
				break;
			case RarityValue.Type.R:
				plateResourceName = "IconChaPlateNormal";
				break;
			default:
				break;
		}

		string path = "Cha/" + plateResourceName;

		return ResourceLoader.Load<Sprite>(path, ResourceLoader.DataFolder.IconSprite);
	}

	/// <summary>
	/// キャラアイコンに必要な要素の取得
	/// </summary>
	/// <param name="root"></param>
	/// <param name="frameImage"></param>
	/// <param name="iconImage"></param>
	/// <returns>要素の取得に失敗したらfalse</returns>
	public static bool GetAllComponents(Transform root, out Image frameImage, out Image iconImage)
	{
		var normal = root.Find("Normal");
		frameImage = normal.GetChildComponent<Image>("Frame");
		iconImage = normal.GetChildComponent<Image>("IconMask/Icon");
		// UnityEngine.Object's implicit bool makes this true only when both Images exist and are
		// not destroyed; the plate is not looked up here.
		return frameImage && iconImage;
	}

	/// <summary>
	/// キャラアイコンの生成
	/// </summary>
	/// <param name="parent"></param>
	public static CharaIconController CreateCharaIcon(Transform parent, bool hasHighlight)
	{
		// Both objects are parented with worldPositionStays false; the highlight becomes a sibling
		// of the icon and stays null when hasHighlight is false.
		var iconGo = Object.Instantiate(IconPrefab, parent, false);
		GameObject highlightGo = null;

		if (hasHighlight)
		{
			highlightGo = Object.Instantiate(IconUtility.HighlightPrefab, parent, false);
		}

		return new CharaIconController(iconGo, highlightGo);
	}

	/// <summary>
	/// Filled on the first GetPrefabImageBundle call and reused while non-null; it points at the
	/// Images of the object IconPrefab returned, not at any instantiated icon.
	/// </summary>
	static ImageBundle imageBundle_ = null;

	public static ImageBundle GetPrefabImageBundle()
	{
		if(imageBundle_ == null)
		{
			imageBundle_ = new ImageBundle(IconPrefab.transform);
		}
		return imageBundle_;
	}

	/// <summary>
	/// Looks up the three Images once in the constructor; IsValid is false when any of them is
	/// missing.
	/// </summary>
	public class ImageBundle
	{
		public readonly Image charaImage_;
		public readonly Image frameImage_;
		public readonly Image plateImage_;

		public ImageBundle(Transform root)
		{
			charaImage_ = IconUtility.GetIconComponentBase(root);
			frameImage_ = IconUtility.GetFrameComponentBase(root);
			plateImage_ = IconUtility.GetPlateComponentBase(root);
		}

		public bool IsValid
		{
			get
			{
				return
				charaImage_ != null &&
				frameImage_ != null &&
				plateImage_ != null;
			}
		}
	}

	#region Icon routines

	/// <summary>
	/// 八百万アイコンのロード
	/// </summary>
	/// <param name="yaorozuId"></param>
	/// <returns>アイコンのロードに失敗したらばnull</returns>
	public static Sprite LoadCharaIcon(int yaorozuId)
	{
		// Each of the three loaders returns null without calling ResourceLoader when
		// CharacterMasterData.IsValidId rejects the id; they differ only in data folder (ChaIcon,
		// ChaImage, CharacterSD).
		if (!CharacterMasterData.IsValidId(yaorozuId)) return null;
		return ResourceLoader.Load<Sprite>(yaorozuId, ResourceLoader.DataFolder.ChaIcon);
	}
	/// <summary>
	/// 八百万画像のロード
	/// </summary>
	/// <param name="yaorozuId"></param>
	/// <returns></returns>
	public static Sprite LoadCharaImage(int yaorozuId)
	{
		if (!CharacterMasterData.IsValidId(yaorozuId)) return null;
		return ResourceLoader.Load<Sprite>(yaorozuId, ResourceLoader.DataFolder.ChaImage);
	}
	/// <summary>
	/// 八百万SD顔ロード
	/// </summary>
	/// <param name="yaorozuId"></param>
	/// <returns></returns>
	public static Sprite LoadCharaSdIcon(int yaorozuId)
	{
		if (!CharacterMasterData.IsValidId(yaorozuId)) return null;
		return ResourceLoader.Load<Sprite>(yaorozuId, ResourceLoader.DataFolder.CharacterSD);
	}

	#endregion
}
