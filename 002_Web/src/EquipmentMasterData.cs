using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 武器のマスターデータ
/// </summary>
[System.Serializable]
public class EquipmentMasterData
{
	/// <summary>
	/// 武器ID.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int id_;

	/// <summary>
	/// 名称.
	/// </summary>
	[MasterDataField]
	public string name_;

	/// <summary>
	/// レアリティ.
	/// </summary>
	/// <remarks>
	/// 装備召喚機能に使用されます.
	/// </remarks>
	[MasterDataField]
	[SQLField]
	public RarityValue.Type rarity_;

	/// <summary>
	/// レベル.
	/// </summary>
	[MasterDataField]
	public int level_;

	/// <summary>
	/// 装備に必要なレベル.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int restrictLevel_;

	/// <summary>
	/// 分類.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public EquipmentCategory category_;

	/// <summary>
	/// 装着可能属性.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public Element fitableElement_;

	/// <summary>
	/// 基礎HP.
	/// </summary>
	/// <remarks>
	/// EnhanceTableMasterDataのものが反映されます.
	/// </remarks>
	[MasterDataField]
	public int primalHp_;

	/// <summary>
	/// 基礎物理攻撃力.
	/// </summary>
	/// <remarks>
	/// EnhanceTableMasterDataのものが反映されます.
	/// </remarks>
	[MasterDataField]
	public int primalStrength_;

	/// <summary>
	/// 基礎魔法攻撃力.
	/// </summary>
	/// <remarks>
	/// EnhanceTableMasterDataのものが反映されます.
	/// </remarks>
	[MasterDataField]
	public int primalSp_;

	/// <summary>
	/// 基礎連撃数.
	/// </summary>
	[MasterDataField]
	public int hitNum_;

	/// <summary>
	/// 特殊能力ID.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public string abilityId_;

	/// <summary>
	/// 姫神ID
	/// </summary>
	[MasterDataField]
	public int himegami_;

	/// <summary>
	/// 姫神被りスキル.
	/// </summary>
	[MasterDataField]
	public string himegamiSkill_;

	/// <summary>
	/// ボイスID(強化).
	/// </summary>
	[MasterDataField]
	public int voice1_;

	/// <summary>
	/// ボイスID(進化).
	/// </summary>
	[MasterDataField]
	public int voice2_;

	/// <summary>
	/// 専用乙ロズID.
	/// </summary>
	[MasterDataField]
	public int yaorozu_;

	/// <summary>
	/// 特殊武器フラグ.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int eventMasterId_;

	/// <summary>
	/// ICON.
	/// </summary>
	[MasterDataField]
	public string icon_;

	/// <summary>
	/// 武器説明.
	/// </summary>
	[MasterDataField]
	public string description_;

	/// <summary>
	/// 売却ポーン.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int sellPrice_;

	/// <summary>
	/// 強化基礎費用.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int reinforceBasePrice_;

	/// <summary>
	/// 進化に必要な数.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int needAmount_;

	/// <summary>
	/// IDによる武器マスターデータの取得.
	/// </summary>
	/// <returns>武器マスターデータ.</returns>
	/// <param name="id">ID.</param>
	public static EquipmentMasterData Load(int id)
	{
		// This is a lookup in the keyed equipment bundle; it returns null for an ID that fails
		// UniqueMasterData.IsValidId.
		return EquipmentMasterDataBundle.Load(id);
	}

	/// <summary>
	/// 全武器マスターデータの取得.
	/// </summary>
	/// <remarks>
	/// パフォーマンスが悪いため、できるだけ使わないようにしてください.
	/// </remarks>
	public static IEnumerable<EquipmentMasterData> LoadAll()
	{
		// The whole equipment bundle is loaded and all of its rows are enumerated, which is the
		// cost the remark warns about.
		return EquipmentMasterDataBundle.Load().values_;
	}
}
