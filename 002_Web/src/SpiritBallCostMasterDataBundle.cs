/*
 * Loads the spirit ball cost rows and returns the bundle's own row list.
 */
using System.Collections.Generic;
using UnityEngine;


public class SpiritBallCostMasterDataBundle
	: MasterDataBundle<SpiritBallCostMasterData>
{
	public SpiritBallCostMasterDataBundle(){}

	public static List<SpiritBallCostMasterData> Load()
	{
		return ResourceLoader.Load<SpiritBallCostMasterDataBundle>("SpiritBallCost",
			ResourceLoader.DataFolder.SpiritBallCost).values_;

	}

	protected override void VALID_CHECK_IMPL(
		int index,
		SpiritBallCostMasterData element)
	{
		// A cost of zero or less fails the check.
		ASSERT_CHECK_IS_TRUE(element.value_ > 0, element.value_,
			"Invalid Value");
	}
}
