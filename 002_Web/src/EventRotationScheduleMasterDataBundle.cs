/*
 * Wraps rotation schedule rows; no per-row validation is done, so any values pass.
 */
using System;

/// <summary>
/// ローテーションスケジュールマスターデータ.
/// </summary>
[Serializable]
public class EventRotationScheduleMasterDataBundle : MasterDataBundle<EventRotationScheduleMasterData>
{
	protected override void VALID_CHECK_IMPL(int index, EventRotationScheduleMasterData element)
	{
	}
}
