/*
 * Loads the event point reward rows from the EventPointReward resource and, for each row, asserts
 * that its itemType_ and itemId_ form a pair that UserPossessionData.IsValidItem accepts.
 */
using UnityEngine;

/// <summary>
/// イベントポイント報酬マスターデータバンドル.
/// </summary>
public class EventPointRewardMasterDataBundle : MasterDataBundle<EventPointRewardMasterData>
{
	/// <summary>
	/// Resources上のファイル名.
	/// </summary>
	public const string fileName_ = "EventPointReward";

	/// <summary>
	/// マスターデータの読み込み.
	/// </summary>
	/// <remarks>
	/// Resources/MasterData配下から、該当のバンドルを読み込みます.
	/// </remarks>
	public static EventPointRewardMasterDataBundle Load()
	{
		return ResourceLoader.Load<EventPointRewardMasterDataBundle>(fileName_, ResourceLoader.DataFolder.EventReward);
	}

	protected override void VALID_CHECK_IMPL(int index, EventPointRewardMasterData element)
	{
		// The failure message gives the pair as "type / id", so the offending row can be found.
		ASSERT_CHECK_IS_TRUE(UserPossessionData.IsValidItem(element.itemType_, element.itemId_), "{0} / {1}".Formats(element.itemType_, element.itemId_));
	}
}
