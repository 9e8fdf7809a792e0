/*
 * Validates enhance-table rows after they are loaded from the EnhanceTable resource. Per-row
 * checks confirm that each material ID refers to existing material master data. A whole-table pass
 * groups rows by tableId_ and checks that limit levels never fall as rank rises.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// 強化テーブルマスターデータ.
/// </summary>
public class EnhanceTableMasterDataBundle : MasterDataBundle<EnhanceTableMasterData>
{
	/// <summary>
	/// Resources上のファイル名.
	/// </summary>
	public const string fileName_ = "EnhanceTable";

	/// <summary>
	/// マスターデータの読み込み.
	/// </summary>
	/// <remarks>
	/// Resources/MasterData配下から、該当のバンドルを読み込みます.
	/// </remarks>
	public static EnhanceTableMasterDataBundle Load()
	{
		return ResourceLoader.Load<EnhanceTableMasterDataBundle>(fileName_, ResourceLoader.DataFolder.EnhanceTable);
	}

	protected override void VALID_CHECK_IMPL(int index, EnhanceTableMasterData element)
	{
		// The third argument is the emptyIsValid flag, so the first material slot may be left
		// empty only on a rank 0 row; slots 2 to 5 keep the default true and may always be empty.
		MATERIAL_CHECK(element.materialId1_, "MaterialId 1", (element.rank_ == 0));
		MATERIAL_CHECK(element.materialId2_, "MaterialId 2");
		MATERIAL_CHECK(element.materialId3_, "MaterialId 3");
		MATERIAL_CHECK(element.materialId4_, "MaterialId 4");
		MATERIAL_CHECK(element.materialId5_, "MaterialId 5");
	}

	protected override void VALID_CHECK_IMPL_FOR_ALL()
	{
		var groups = values_.Merge2Dictionary(x => x.tableId_, x => x);

		foreach (var kv in groups)
		{
			// 制限解放レベルは昇順になっていなければならない
			var sorted = kv.Value
				.OrderBy(x => x.rank_)
				.ToArray()
				;

			// Ranks 0, 1, 2 with limitLv_ 10, 20, 15 fail at rank 1 -> 2; equal neighbouring
			// levels pass because the test is <=.
			for (int i = 1; i < sorted.Length; ++i)
			{
				ASSERT_CHECK_IS_TRUE(
					sorted[i - 1].limitLv_ <= sorted[i].limitLv_,
					"Limit Level decrease tableId {0}, rank {1} -> {2}"
					.Formats(kv.Key, sorted[i - 1].rank_, sorted[i].rank_)
				);
			}
		}
	}

	/// <summary>
	/// 素材IDチェック.
	/// </summary>
	/// <param name="materialId">素材ID.</param>
	/// <param name="label">表示用のラベル.</param>
	/// <param name="emptyIsValid">空チェックを無視するかどうか.</param>
	private void MATERIAL_CHECK(int materialId, string label, bool emptyIsValid = true)
	{
		ASSERT_CHECK<MaterialMasterData>(MaterialMasterData.Load, materialId, label, emptyIsValid);
	}

	/// <summary>
	/// スキルIDチェック.
	/// </summary>
	/// <param name="skillId">スキルID.</param>
	/// <param name="label">表示用のラベル.</param>
	private void SKILL_CHECK(string skillId, string label)
	{
		ASSERT_CHECK<SkillCommandMasterData>(SkillCommandMasterData.LoadSkill, skillId, label, false);
	}
}
