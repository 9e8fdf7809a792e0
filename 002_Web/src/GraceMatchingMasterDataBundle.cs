/*
 * Validates grace rows: for every range other than All, the effectiveTarget_ string must parse to
 * a non-negative number, and each listed yaorozu id is checked with YaorozuMasterData.Load.
 */
using System.Linq;

public class GraceMatchingMasterDataBundle : MasterDataBundle<GraceMatchingMasterData>
{
	protected override void VALID_CHECK_IMPL(int index, GraceMatchingMasterData element)
	{
		if (element.targetEnum_ != GraceEffectRange.All)
		{
			// A parse that throws is reported with the same message as one that yields a negative
			// value.
			try
			{
				UniqueMasterData.ASSERT_IS_TRUE(element.CHECK_EFFECTIVE_TARGET_CAST_TO_INT(),
					string.Format("Invalid EffectiveTarget target={0} / enum={1}", element.effectiveTarget_, element.targetEnum_));
			}
			catch
			{
				UniqueMasterData.ASSERT_IS_TRUE(false,
					string.Format("Invalid EffectiveTarget target={0} / enum={1}", element.effectiveTarget_, element.targetEnum_));
			}
		}

		foreach(var yaorozuId in element.yaorozus_)
		{
			ASSERT_CHECK(YaorozuMasterData.Load, yaorozuId, "YaorozuId", false);
		}
	}

	public static GraceMatchingMasterDataBundle Load()
	{
		return ResourceLoader.Load<GraceMatchingMasterDataBundle>("GraceMatching", ResourceLoader.DataFolder.GraceMatching);
	}
}
