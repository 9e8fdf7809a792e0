/*
 * Wraps a YaorozuData for menus with its acquisition order and favorite, party and sortie flags.
 * Exp reads and writes the wrapped data directly, and Status returns the wrapped data's
 * StatusExtend. The static helpers pick icon, frame and plate images from the MenuImageManager
 * singleton. Each helper falls back when the data is null or its MasterId is not positive.
 * CheckEquipmentCategory maps a category to the matching fittable flag in the master data.
 */
using UnityEngine;

/// <summary>
/// メニュー用キママデータ情報.
/// </summary>
public class MenuCharacterData
{
	/// <summary>キママデータ.</summary>
	public YaorozuData Data { get; private set; }
	/// <summary>経験値.</summary>
	public int Exp { get { return Data.Exp; } set { Data.Exp = value; } }
	/// <summary>ステータス.</summary>
	//合成済みのステータス.
	public YaorozuStatusExtend Status { get { return Data.StatusExtend; } }
	/// <summary>獲得順.</summary>
	public int GetOrder { get; private set; }

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public MenuCharacterData(YaorozuData data, int no = -1)
	{
		this.Data = data;
		this.GetOrder = no;
	}

	/// <summary>お気に入りか.</summary>
	public bool Favorite { get; set; }
	/// <summary>編成に入っているか.</summary>
	public bool InParty { get; set; }
	/// <summary>出撃期間中か.</summary>
	public bool InSally { get; set; }

	/// <summary>
	/// キママ画像を取得する.
	/// </summary>
	public static MenuImageHolderData GetCharacterImage(YaorozuData data, MenuImageLoadType typeId)
	{
		var image = Singleton<MenuImageManager>.Instance;
		if (data != null && data.MasterId > 0)
		{
			return image.GetIconChara(data.MasterId, typeId);
		}
		else
		{
			// With no usable data, the icon is a new empty holder whose image is set to null.
			var holderData = new MenuImageHolderData();
			holderData.SetImage(null);
			return holderData;
		}
	}

	/// <summary>
	/// 枠画像を取得する.
	/// </summary>
	public static  MenuImageHolderData GetFrameImage(YaorozuData data, MenuImageLoadType typeId)
	{
		var image = Singleton<MenuImageManager>.Instance;
		if (data != null && data.MasterId > 0)
		{
			return image.GetIconCharaFrame(data.Element, data.Rarity, typeId);
		}
		// The frame fallback asks for character icon 0, not a frame image.
		return image.GetIconChara(0, typeId);
	}

	/// <summary>
	/// レアリティに応じた画像を取得する.
	/// </summary>
	public static MenuImageHolderData GetPlateImage(YaorozuData data, MenuImageLoadType typeId)
	{
		var image = Singleton<MenuImageManager>.Instance;
		if (data != null && data.MasterId > 0)
		{
			return image.GetIconCharaPlate(data.Rarity, typeId);
		}
		// Without usable data the plate falls back to rarity N.
		return image.GetIconCharaPlate(RarityValue.Type.N, typeId);
	}

	/// <summary>
	/// 装備分類を調べる.
	/// </summary>
	public static bool CheckEquipmentCategory(YaorozuData data, EquipmentCategory category)
	{
		var ret = false;

		// Category None gives true. Any category not listed here keeps the initial false.
		switch( category )
		{
		case EquipmentCategory.Katana:
			ret = data.masterData_.isKatanaFittable_;
			break;
		case EquipmentCategory.Polearm:
			ret = data.masterData_.isPolearmFittable_;
			break;
		case EquipmentCategory.Fighting:
			ret = data.masterData_.isFightingFittable_;
			break;
		case EquipmentCategory.Throwing:
			ret = data.masterData_.isThrowingFittable_;
			break;
		case EquipmentCategory.Ritual:
			ret = data.masterData_.isRitualFittable_;
			break;
		case EquipmentCategory.Book:
			ret = data.masterData_.isBookFittable_;
			break;
		case EquipmentCategory.Firearm:
			ret = data.masterData_.isFirearmFittable_;
			break;
		case EquipmentCategory.HeavyCloth:
			ret = data.masterData_.isHeavyClothFittable_;
			break;
		case EquipmentCategory.LightCloth:
			ret = data.masterData_.isLightClothFittable_;
			break;
		case EquipmentCategory.None:
			ret = true;
			break;
		}

		return ret;
	}
}
