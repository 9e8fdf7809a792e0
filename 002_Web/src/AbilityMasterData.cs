/*
 * Describes one ability record and the bundle that holds all of them. The bundle is read as one
 * resource named "Ability" from the Ability data folder. A lookup by id loads the whole bundle and
 * scans it in order. The instance-side Load only forwards to the bundle.
 */
using UnityEngine;
using System;
using System.Linq;

[Serializable]
public class AbilityMasterData
{
	[MasterDataField, SQLField]
	public string id_;

	[MasterDataField]
	public string name_;

	[MasterDataField]
	public string abbreviation_;

	[MasterDataField, SQLField, SQLFieldRename("type")]
	public AbilityProperty.AbilityType abilityType_;

	[MasterDataField(ManualConvert=true), SQLField]
	public int effectType_;

	[MasterDataField]
	public string optionValueStr_;

	/// <summary>
	/// Only SQL output uses this integer option, under the column name "option". The master-data
	/// string form in optionValueStr_ is a separate field with no SQL mapping.
	/// </summary>
	[SQLField, SQLFieldRename("option")]
	public int optionValueInt_;

	[MasterDataField, SQLField]
	public int effectValue_;

	[MasterDataField]
	public string description_;


	public static AbilityMasterData Load(string id)
	{
		return AbilityMasterDataBundle.Load(id);
	}
}

public class AbilityMasterDataBundle : MasterDataBundle<AbilityMasterData>
{
	public const string fileName_ = "Ability";

	/// <summary>
	/// Ability rows need no per-row checks, so this override is intentionally empty.
	/// </summary>
	protected override void VALID_CHECK_IMPL(int index, AbilityMasterData element)
	{
	}

	/// <summary>
	/// Returns null for an id that UniqueMasterData rejects or that no row has. If several rows
	/// share the id, the first one in bundle order wins.
	/// </summary>
	public static AbilityMasterData Load(string id)
	{
		if (!UniqueMasterData.IsValidId(id))
			return null;

		var b = Load();

		return b.values_.FirstOrDefault(x => x.id_ == id);
	}

	public static AbilityMasterDataBundle Load()
	{
		return ResourceLoader.Load<AbilityMasterDataBundle>(fileName_, ResourceLoader.DataFolder.Ability);
	}
}
