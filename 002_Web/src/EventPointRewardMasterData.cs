using System;

/// <summary>
/// イベントポイント報酬マスターデータ
/// </summary>
[System.Serializable]
public class EventPointRewardMasterData
{
	/// <summary>
	/// ID.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int id_;

	/// <summary>
	/// イベントID.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int eventId_;

	/// <summary>
	/// 次のイベントポイントに必要なポイント(小計).
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int neededEventPoint_;

	/// <summary>
	/// 所持ポイントが繰り返し報酬のため必要な数を超えた時に使用します.
	/// このポイントを超えたら報酬を変更する
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int loopStart_;

	/// <summary>
	/// 繰り返し報酬で必要なポイントの増分.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int loopSpan_;

	/// <summary>
	/// アイテム種別.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public ItemType itemType_;

	/// <summary>
	/// アイテムID.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int itemId_;

	/// <summary>
	/// アイテム数.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int itemNum_;

	/// <summary>
	/// メッセージタイトル.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public string rewardMessageTitle_;
	/// <summary>
	/// メッセージ本文.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public string rewardMessageContext_;
}
