/*
 * Loads the player-data maximums asset from PlayerDataMaximum/PlayerDataMaximum.
 */
using UnityEngine;


public class PlayerDataMaximumMasterDataBundle
	: MasterDataBundle<PlayerDataMaximumMasterData>
{
	public PlayerDataMaximumMasterDataBundle(){}

	public static PlayerDataMaximumMasterDataBundle Load()
	{
		var res = ResourceLoader.Load<PlayerDataMaximumMasterDataBundle>("PlayerDataMaximum/PlayerDataMaximum",
			ResourceLoader.DataFolder.Root);

		return res;
	}

	/// <summary>
	/// Rows get no per-row checks here.
	/// </summary>
	protected override void VALID_CHECK_IMPL(
		int index,
		PlayerDataMaximumMasterData element)
	{
	}
}
