/*
 * Loads material rows keyed by id from the Material folder; validation checks each row's event id
 * and icon.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialMasterDataBundle : MasterDataDictionaryBundle<int, MaterialMasterData>
{
	public const string fileName_ = "Material";

	protected override int KeySelector(MaterialMasterData master) { return master.id_; }

	protected override void VALID_CHECK_IMPL(int index, MaterialMasterData element)
	{
		ASSERT_CHECK(EventMasterData.Load, element.eventMasterId_, "Event", true);

		ASSERT_CHECK(MaterialIconUtility.LoadMaterialIcon, element.iconName_, "Icon", false);
	}

	public static MaterialMasterDataBundle Load()
	{
		return ResourceLoader.Load<MaterialMasterDataBundle>(fileName_, ResourceLoader.DataFolder.Material);
	}

	public static MaterialMasterData Load(int id)
	{
		// Invalid ids return null before the bundle is loaded; unlike the lottery card bundle, the
		// lookup here calls GetValueOrDefault.
		if (!UniqueMasterData.IsValidId(id)) { return null; }
		return Load().GetValueOrDefault(id);
	}

	public static IEnumerable<MaterialMasterData> LoadAll()
	{
		return Load().values_;
	}
}
