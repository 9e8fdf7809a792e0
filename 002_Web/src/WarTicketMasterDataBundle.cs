/*
 * Loads war ticket rows keyed by id from the WarTicket folder and checks that each row's
 * iconYaorozuId_ resolves to a character icon.
 */
using UnityEngine;
using System.Collections.Generic;

public class WarTicketMasterDataBundle : MasterDataDictionaryBundle<int, WarTicketMasterData>
{
	public const string fileName_ = "WarTicket";

	protected override int KeySelector(WarTicketMasterData master) { return master.id_; }

	protected override void VALID_CHECK_IMPL(int index, WarTicketMasterData element)
	{
		ASSERT_CHECK(CharaIconUtility.LoadCharaIcon, element.iconYaorozuId_, "Yaorozu", false);
	}

	public static WarTicketMasterDataBundle Load()
	{
		return ResourceLoader.Load<WarTicketMasterDataBundle>(fileName_, ResourceLoader.DataFolder.WarTicket);
	}

	public static List<WarTicketMasterData> LoadAll()
	{
		var bundle = Load();
		// Empty list, not null, when the bundle asset is missing; otherwise the bundle's own list
		// is returned.
		if (bundle == null) return new List<WarTicketMasterData>();

		return bundle.values_;
	}

	public static WarTicketMasterData Load(int id)
	{
		// Invalid ids return null before the bundle is loaded.
		if (!UniqueMasterData.IsValidId(id)) { return null; }
		var bundle = Load();
		return bundle.GetValueOrDefaultWithNullCheck(id);
	}
}
