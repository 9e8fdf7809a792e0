/*
 * Holds the weapon master data as a table keyed by id_ and checks each row's references to
 * ability, event, icon sprite, yaorozu and special-skill data. Load(int) reads through the bundle
 * returned by Load(), so each lookup goes via that loaded table.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 武器マスターデータ.
/// </summary>
public class EquipmentMasterDataBundle : MasterDataDictionaryBundle<int,EquipmentMasterData>
{
	/// <summary>
	/// Resources上のファイル名.
	/// </summary>
	public const string fileName_ = "Equipment";

	protected override int KeySelector(EquipmentMasterData master)
	{
		return master.id_;
	}

	protected override void VALID_CHECK_IMPL(int index, EquipmentMasterData element)
	{
		ASSERT_CHECK<AbilityMasterData>(AbilityMasterData.Load, element.abilityId_, "AbilityId");

		ASSERT_CHECK<EventMasterData>(EventMasterData.Load, element.eventMasterId_, "EventId");

		// Unlike the other references here, the icon is checked with false as the last argument,
		// so an empty icon name is not excused.
		ASSERT_CHECK<Sprite>(EquipmentIconUtility.LoadIconSprite, element.icon_, "Icon", false);

		ASSERT_CHECK<YaorozuMasterData>(YaorozuMasterData.Load, element.himegami_, "Himegami");
		ASSERT_CHECK<YaorozuMasterData>(YaorozuMasterData.Load, element.yaorozu_, "Yaorozu");
		ASSERT_CHECK<YaorozuMasterData>(YaorozuMasterData.Load, element.himegami_, "Himegami");

		ASSERT_CHECK<SkillCommandMasterData>(SkillCommandMasterData.LoadSpecial, element.himegamiSkill_, "HimegamiSkill");
	}

	/// <summary>
	/// マスターデータの読み込み.
	/// </summary>
	/// <returns></returns>
	/// <remarks>ResourcesフォルダからIDを指定して読み込む.</remarks>
	public static EquipmentMasterData Load(int id)
	{
		// Ids that UniqueMasterData rejects return null before the bundle is loaded; a valid id
		// missing from Table also yields null.
		if (!UniqueMasterData.IsValidId(id))
		{
			return null;
		}

		var ret = Load().Table.GetValueOrDefault(id);
		return ret;
	}

	/// <summary>
	/// マスターデータの読み込み.
	/// </summary>
	/// <remarks>
	/// Resources/MasterData配下から、該当のバンドルを読み込みます.
	/// </remarks>
	public static EquipmentMasterDataBundle Load()
	{
		return UniqueMasterData.LoadResource<EquipmentMasterDataBundle>(fileName_, ResourceLoader.DataFolder.Equipment);
	}
}
