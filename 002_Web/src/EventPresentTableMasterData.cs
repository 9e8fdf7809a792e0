using System;
using UnityEngine;


/// <summary>
/// イベントイベント課題マスターデータ
/// </summary>
[Serializable]
public class EventPresentTableMasterData
{
	/// <summary>
	/// ID
	/// </summary>
	[MasterDataField(ID = true)]
	[SQLField]
	public int id_;

	/// <summary>
	/// EventMaster_Id
	/// </summary>
	[MasterDataField]
	[SQLField]
	[SQLFieldRename("event_master_id")]
	public int eventId_;

	/// <summary>
	/// Normalいたすid
	/// </summary>
	[MasterDataField]
	[SQLField]
	[SQLFieldRename("common_com_present_item_master_id")]
	public int normalItemId_;

	/// <summary>
	/// Successいたすid
	/// </summary>
	[MasterDataField]
	[SQLField]
	[SQLFieldRename("big_success_com_present_item_master_id")]
	public int successItemId_;

	/// <summary>
	/// Success確率
	/// </summary>
	[MasterDataField]
	[SQLField]
	[SQLFieldRename("success_rate")]
	public int  successRate_;

	/// <summary>
	/// BigSuccess確率
	/// </summary>
	[MasterDataField]
	[SQLField]
	[SQLFieldRename("big_success_rate")]
	public int bigSuccessRate_;
}
