using System;

/// <summary>
/// ローテーションスケジュールマスターデータ.
/// </summary>
[Serializable]
public class EventRotationScheduleMasterData
{
	/// <summary>
	/// 開始日.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int startDate_;

	/// <summary>
	/// 製造区.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int zoneNum_;

	/// <summary>
	/// ローテーションID.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int rotationID_;

	/// <summary>
	/// イベント管理ID左.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int eventMasterID0_;

	/// <summary>
	/// イベント管理ID右.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int eventMasterID1_;
}
