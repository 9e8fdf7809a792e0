/*
 * Describes one material (name, rarity, kind, element, event, source character, icon, sell price
 * and text); Load and IsValidId delegate to the bundle and UniqueMasterData.
 */
using System;
using UnityEngine;

[Serializable]
public class MaterialMasterData
{
	[MasterDataField, SQLField]
	public int id_;
	[MasterDataField]
	public string materialName_;
	[MasterDataField, SQLField]
	public RarityValue.Type rarity_;
	[MasterDataField, SQLField]
	public MaterialType type_;
	[MasterDataField, SQLField]
	public Element element_;
	[MasterDataField, SQLField]
	public int eventMasterId_;
	/// <summary>素材となっているキャラのID
	/// ※妖の場合は同時にYaorozuMasterDataのmaterialYaorozuId_を修正すること</summary>
	[MasterDataField]
	public int yaorozuId_;
	[MasterDataField]
	public string iconName_;
	[MasterDataField, SQLField]
	public int sellPrice_;
	[MasterDataField]
	public string description_;

	public static MaterialMasterData Load(int id)
	{
		// Gives null for ids that IsValidId rejects, per MaterialMasterDataBundle.Load.
		return MaterialMasterDataBundle.Load(id);
	}

	public static bool IsValidId(int id)
	{
		return UniqueMasterData.IsValidId(id);
	}
}
