using UnityEngine;
using UnityEngine.UI;

public static class IconUtility
{
	/// <summary>
	/// ハイライトのprefab
	/// </summary>
	public static GameObject HighlightPrefab
	{
		get
		{
			return ResourceLoader.Load<GameObject>(
				"UI/_Common/Icon/IconHighlight", ResourceLoader.DataFolder.Root);
		}
	}

	/// <summary>
	/// 八百万のフレーム、プレート画像のsuffix
	/// </summary>
	/// <param name="element"></param>
	/// <param name="rarity"></param>
	/// <returns></returns>
	public static string GetFrameOrPlateNameSuffix(Element element, RarityValue.Type rarity)
	{
		// None element and None rarity each add nothing. Otherwise the rarity is written as two
		// digits of its int value minus one. For Fire and a rarity whose value is 3, the result is
		// "Fire02".
		var elementName = element == Element.None ? string.Empty : element.ToString();
		var rareNumName = rarity == RarityValue.Type.None ? string.Empty : string.Format("{0:D2}", (int)rarity - 1);

		return elementName + rareNumName;
	}

	/// <summary>
	/// フレーム、プレート、アイコン、透明Blankエレメントの取得
	/// </summary>
	/// <param name="root"></param>
	/// <param name="frameImage"></param>
	/// <param name="plateImage"></param>
	/// <param name="iconImage"></param>
	/// <param name="blank"></param>
	/// <returns></returns>
	public static bool GetAllComponentsBase(Transform root, 
		out Image frameImage, out Image plateImage, out Image iconImage, out RectTransform blank)
	{
		// Blank is looked up first, but all four outs are always assigned. The result is false if
		// any of them is missing.
		blank = GetBlankComponentBase(root);

		bool res = GetAllComponentsBase(root, out frameImage, out plateImage, out iconImage);

		return (blank != null) && res;
	}

	/// <summary>
	/// Normal配下の全アイコン要素の取得
	/// </summary>
	/// <param name="root"></param>
	/// <param name="frameImage"></param>
	/// <param name="plateImage"></param>
	/// <param name="iconImage"></param>
	/// <returns></returns>
	public static bool GetAllComponentsBase(Transform root, out Image frameImage, out Image plateImage, out Image iconImage)
	{
		// Both lookups run even when the first fails, so every out parameter gets a value.
		bool res1 = GetFrameAndPlateComponentBase(root, out frameImage, out plateImage);
		bool res2 = GetIconComponentBase(root, out iconImage);
		return res1 && res2;
	}


	/// <summary>
	/// Normal配下のフレームとプレート要素の取得
	/// </summary>
	/// <param name="root"></param>
	/// <param name="frameImage"></param>
	/// <param name="plateImage"></param>
	/// <returns></returns>
	public static bool GetFrameAndPlateComponentBase(Transform root, out Image frameImage, out Image plateImage)
	{
		Transform normal = root.Find("Normal");
		frameImage = normal.GetChildComponent<Image>("Frame");
		plateImage = normal.GetChildComponent<Image>("Plate");
		return frameImage && plateImage;
	}

	/// <summary>
	/// 破片アイコンの取得
	/// </summary>
	/// <param name="root"></param>
	/// <param name="iconImage"></param>
	/// <returns></returns>
	public static bool GetIconComponentBase(Transform root, out Image iconImage)
	{
		Transform normal = root.Find("Normal");
		iconImage = normal.GetChildComponent<Image>("IconMask/Icon");
		return iconImage;
	}

	/// <summary>
	/// アイコンの取得
	/// </summary>
	/// <param name="root"></param>
	/// <returns></returns>
	public static Image GetIconComponentBase(Transform root)
	{
		// Looks up the path from root. The out overload above goes through "Normal" first and then
		// "IconMask/Icon".
		return root.GetChildComponent<Image>("Normal/IconMask/Icon");
	}

	/// <summary>
	/// フレームの取得
	/// </summary>
	/// <param name="root"></param>
	/// <returns></returns>
	public static Image GetFrameComponentBase(Transform root)
	{
		return root.GetChildComponent<Image>("Normal/Frame");
	}

	/// <summary>
	/// プレートの取得
	/// </summary>
	/// <param name="root"></param>
	/// <returns></returns>
	public static Image GetPlateComponentBase(Transform root)
	{
		return root.GetChildComponent<Image>("Normal/Plate");
	}

	/// <summary>
	/// Blankの取得
	/// </summary>
	/// <param name="root"></param>
	/// <returns></returns>
	public static RectTransform GetBlankComponentBase(Transform root)
	{
		return root.GetChildComponent<RectTransform>("Blank");
	}

	#region アイコンロード

	/// <summary>
	/// ItemTypeに応じたアイコンプレハブのロード
	/// </summary>
	/// <param name="itemType"></param>
	/// <returns>ロードに失敗した際にnull</returns>
	public static GameObject LoadIconPrefab(ItemType itemType)
	{
		// Types not listed return null, and callers must handle that as "no icon".
		switch (itemType)
		{
			case ItemType.Yaorozu:
				return CharaIconUtility.IconPrefab;
			case ItemType.AssistCharacter:
				return AssistCharacterIconUtility.IconPrefab;
			case ItemType.Equip:
				return EquipmentIconUtility.IconPrefab;
			case ItemType.Material:
				return MaterialIconUtility.IconPrefab;
			case ItemType.WarTicket:
				return WarTicketIconUtility.IconPrefab;
			case ItemType.MapItem:
			case ItemType.Zenny:
			case ItemType.LotteryCard:
			case ItemType.SpiritBall:
			case ItemType.PresentItem:
				return ItemIconUtility.IconPrefab;

			default:
				return null;
		}
	}

	/// <summary>
	/// Every path returns false.
	/// </summary>
	public static bool SetIconSprite(Transform transform, ItemType itemType, ItemData itemData)
	{
		switch (itemType)
		{
			case ItemType.Yaorozu:
				{
					// Yaorozu takes its frame, plate and UR flag from ItemData. The bool result of
					// the inner SetIcon is dropped.
					CharaIconUtility.SetIcon(transform, 
						itemData.Icon, 
						itemData.Frame,
						itemData.Plate,
						itemData.Rarity == RarityValue.Type.UR);
				}
				break;
			case ItemType.AssistCharacter:
				{
					AssistCharacterIconUtility.SetIcon(transform, itemData.Icon);
				}
				break;
			case ItemType.Equip:
				{
					EquipmentIconUtility.SetIcon(transform, itemData.Icon);
					// Resets the level to 0, which hides the level label on a reused equipment
					// icon.
					EquipmentIconUtility.SetEquipmentReinforce(transform, 0);
				}
				break;
			case ItemType.Material:
				{
					MaterialIconUtility.SetIcon(transform, itemData.Icon);
				}
				break;
			case ItemType.WarTicket:
				{
					WarTicketIconUtility.SetIcon(transform, itemData.Icon, itemData.Frame);
				}
				break;
			case ItemType.MapItem:
			case ItemType.Zenny:
			case ItemType.LotteryCard:
			case ItemType.SpiritBall:
			case ItemType.PresentItem:
				{
					ItemIconUtility.SetIcon(transform, itemData.Icon);
				}
				break;
			default:
				break;
		}

		return false;
	}
	#endregion

	/// <summary>
	/// アイコンのサイズ調整
	/// </summary>
	/// <param name="parent"></param>
	/// <param name="icon"></param>
	public static void FillScale(Transform parent, Transform icon)
	{
		// The uniform scale is the smaller of the two size ratios, and it is applied to the
		// parent. Example: a 100x80 parent and a 200x100 icon give ratios 0.5 and 0.8, so the
		// parent is scaled to 0.5. An icon rect with zero width or height gives an infinite or NaN
		// ratio.
		var parentRect = parent.GetComponent<RectTransform>();
		var iconRect = icon.GetComponent<RectTransform>();
		var raito = new Vector2(
			parentRect.rect.size.x / iconRect.rect.size.x,
			parentRect.rect.size.y / iconRect.rect.size.y);

		parent.GetComponent<RectTransform>().SetLocalScale2D(Vector2.one * Mathf.Min(raito.x, raito.y));
	}
}
