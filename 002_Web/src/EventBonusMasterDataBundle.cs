/*
 * Checks each event-bonus row: its yaorozu, its event, each listed aragami and each listed
 * material must resolve through their Load methods, with false passed so empty values are not
 * excused.
 */
using System;

[Serializable]
public class EventBonusMasterDataBundle : MasterDataBundle<EventBonusMasterData>
{
	protected override void VALID_CHECK_IMPL(int index, EventBonusMasterData element)
	{
		ASSERT_CHECK<YaorozuMasterData>(YaorozuMasterData.Load, element.yaorozuId_, "YaorozuId",false);

		// aragami_ and materials_ must be non-null, since foreach over a null array throws; an
		// empty array simply skips its checks.
		foreach (var aragamiId in element.aragami_)
		{
			ASSERT_CHECK<AragamiMasterData>(AragamiMasterData.Load, aragamiId, "AragamiId",false);
		}

		foreach (var materialId in element.materials_)
		{
			ASSERT_CHECK<MaterialMasterData>(MaterialMasterData.Load, materialId, "MaterialId", false);
		}

		ASSERT_CHECK<EventMasterData>(EventMasterData.Load, element.eventId_, "EventId", false);
	}

	/// <summary>
	/// マスターデータの読み込み.
	/// </summary>
	/// <returns></returns>
	/// <remarks>ResourcesフォルダからIDを指定して読み込む.</remarks>
	public static  EventBonusMasterDataBundle Load()
	{
		return ResourceLoader.Load<EventBonusMasterDataBundle>("EventBonus", ResourceLoader.DataFolder.EventBonus);
	}
}
