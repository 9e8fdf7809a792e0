/*
 * Acts as a singleton front over six image holders. Each getter forwards to one holder, and the
 * load mode defaults to Sync. Several getters share a holder: material, consumable, present,
 * status, element and grace icons all go through iconItem_. Equipment icons, categories and
 * pictures go through iconEquipItem_. Clear empties all six holders, so later requests load their
 * images again.
 */
using UnityEngine;

/// <summary>
/// メニューで扱う画像用のマネージャー
/// </summary>
public class MenuImageManager : Singleton<MenuImageManager>
{
	/// <summary>
	/// フレーム画像保持管理
	/// </summary>
	private MenuIconFrameHolder iconFrame_;

	/// <summary>
	/// キャラアイコン画像保持管理
	/// </summary>
	private MenuIconCharaHolder iconChara_;

	/// <summary>
	/// 装備アイテム用のアイコン画像保持管理
	/// </summary>
	private MenuIconEquipItemHolder iconEquipItem_;

	/// <summary>
	/// アイテム用のアイコン画像保持管理
	/// </summary>
	private MenuIconItemHolder iconItem_;

	/// <summary>
	/// スキル用のアイコン画像保持管理
	/// </summary>
	private MenuIconSkillHolder iconSkill_;

	/// <summary>
	/// 変形キャラ画像保持管理
	/// </summary>
	private MenuDeformCharaHolder deformChara_;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MenuImageManager()
	{
		// All holders are built in the constructor, so no getter ever sees a null holder.
		iconFrame_ = new MenuIconFrameHolder();
		iconChara_ = new MenuIconCharaHolder();
		iconEquipItem_ = new MenuIconEquipItemHolder();
		iconItem_ = new MenuIconItemHolder();
		iconSkill_ = new MenuIconSkillHolder();
		deformChara_ = new MenuDeformCharaHolder();
	}

	/// <summary>
	/// 記録している情報を削除
	/// </summary>
	public void Clear()
	{
		iconFrame_.Clear();
		iconChara_.Clear();
		iconEquipItem_.Clear();
		iconItem_.Clear();
		iconSkill_.Clear();
		deformChara_.Clear();
	}

	/// <summary>
	/// キャラアイコン画像取得
	/// </summary>
	public MenuImageHolderData GetIconChara(int id, MenuImageLoadType typeId = MenuImageLoadType.Sync)
	{
		return iconChara_.GetIconChara(id, typeId);
	}

	/// <summary>
	/// 装備アイテム用アイコン画像取得
	/// </summary>
	public MenuImageHolderData GetIconEquipment(string iconName, MenuImageLoadType typeId = MenuImageLoadType.Sync)
	{
		return iconEquipItem_.GetIconEquipment(iconName, typeId);
	}

	/// <summary>
	/// アイテムカテゴリー用アイコン画像取得
	/// </summary>
	public MenuImageHolderData GetIconEquipmentCategory(EquipmentCategory category,
		MenuImageLoadType typeId = MenuImageLoadType.Sync)
	{
		// Category icons come from the same holder as individual equipment icons.
		return iconEquipItem_.GetIconEquipmentCategory(category, typeId);
	}

	/// <summary>
	/// スキル用アイコン画像取得
	/// </summary>
	public MenuImageHolderData GetIconSkill(Element element, CommandProperty.ButtonType type,
		MenuImageLoadType typeId = MenuImageLoadType.Sync)
	{
		// Skill icons are selected by element and button type together.
		return iconSkill_.GetIconSkill(element, type, typeId);
	}

	/// <summary>
	/// 強化素材用アイコン画像取得
	/// </summary>
	public MenuImageHolderData GetIconMaterial(string iconName, MenuImageLoadType typeId = MenuImageLoadType.Sync)
	{
		return iconItem_.GetIconMaterial(iconName, typeId);
	}

	/// <summary>
	/// 消費アイテム用アイコン画像取得
	/// </summary>
	public MenuImageHolderData GetIconConsumableItem(string iconName, MenuImageLoadType typeId = MenuImageLoadType.Sync)
	{
		return iconItem_.GetIconConsumableItem(iconName, typeId);
	}

	/// <summary>
	/// プレゼントアイテム用アイコン画像取得
	/// </summary>
	public MenuImageHolderData GetIconPresentItem(
		string iconName,
		MenuImageLoadType typeId = MenuImageLoadType.Sync)
	{
		return iconItem_.GetIconPresentItem(iconName, typeId);
	}

	/// <summary>
	/// 状態異常用アイコン画像取得
	/// </summary>
	public MenuImageHolderData GetIconStatus(string iconName, MenuImageLoadType typeId = MenuImageLoadType.Sync)
	{
		return iconItem_.GetIconStatus(iconName, typeId);
	}

	/// <summary>
	/// エレメント用アイコン画像
	/// </summary>
	public MenuImageHolderData GetIconElement(string iconName, MenuImageLoadType typeId = MenuImageLoadType.Sync)
	{
		return iconItem_.GetIconElement(iconName, typeId);
	}

	/// <summary>
	/// 魔人桜アイコン画像
	/// </summary>
	public MenuImageHolderData GetIconGrace(RarityValue.Type rarityType, MenuImageLoadType typeId = MenuImageLoadType.Sync)
	{
		// Only N, R, SR and UR map to a name; any other rarity passes string.Empty on to the
		// holder.
		string iconName = string.Empty;
		switch (rarityType)
		{
			case RarityValue.Type.N: iconName = "IconGraceNomal"; break;
			case RarityValue.Type.R: iconName = "IconGraceRare"; break;
			case RarityValue.Type.SR: iconName = "IconGraceSR"; break;
			case RarityValue.Type.UR: iconName = "IconGraceUR"; break;
		}
		return iconItem_.GetIconGrace(iconName, typeId);
	}

	/// <summary>
	/// アシストキャラクター用アイコン画像取得
	/// </summary>
	public MenuImageHolderData GetIconAssistChara(int id, MenuImageLoadType typeId = MenuImageLoadType.Sync)
	{
		// Uses the same holder and method as GetIconChara, so an assist id and a character id with
		// the same value return the same result.
		return iconChara_.GetIconChara(id, typeId);
	}

	/// <summary>
	/// キャラフレーム用アイコン画像取得
	/// </summary>
	public MenuImageHolderData GetIconCharaFrame(Element element, RarityValue.Type rarity, MenuImageLoadType typeId = MenuImageLoadType.Sync)
	{
		// Frames are selected by element and rarity together, while plates use rarity alone.
		return iconFrame_.GetIconCharaFrame(element, rarity, typeId);
	}

	/// <summary>
	/// キャラプレート用アイコン画像取得
	/// </summary>
	public MenuImageHolderData GetIconCharaPlate(RarityValue.Type rarity, MenuImageLoadType typeId = MenuImageLoadType.Sync)
	{
		return iconFrame_.GetIconCharaPlate(rarity, typeId);
	}

	/// <summary>
	/// 変形キャラ画像取得
	/// </summary>
	public MenuImageHolderData GetDeformChara(int id, MenuImageLoadType typeId = MenuImageLoadType.Sync)
	{
		return deformChara_.GetChara(id, typeId);
	}

	/// <summary>
	/// Equipment pictures come from the equipment holder alongside its icons.
	/// </summary>
	public MenuImageHolderData GetPicEquipment(string iconName, MenuImageLoadType typeId = MenuImageLoadType.Sync)
	{
		return iconEquipItem_.GetPicEquipment(iconName, typeId);
	}
}
