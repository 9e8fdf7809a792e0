using System;

/// <summary>
/// This is one bonus row of an event. It is checked against the Yaorozu, Aragami, material and
/// event tables by EventBonusMasterDataBundle.
/// </summary>
[Serializable]
public class EventBonusMasterData
{
	/// <summary>
	///ID.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int id_;

	/// <summary>
	///イベントマスターID.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int eventId_;

	/// <summary>
	///乙ロズマスターID.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int yaorozuId_;

	/// <summary>
	///UP量
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int pointUpPer_;

	/// <summary>
	///対象素材IDリスト.
	/// </summary>
	[MasterDataField(IsValueArray = true)]
	[SQLField]
	public int[] materials_;

	/// <summary>
	/// 素材の追加ポイント.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public float materialAddValue_;

	/// <summary>
	///対象アラガミマスタIDリスト.
	/// </summary>
	[MasterDataField(IsValueArray = true)]
	[SQLField]
	[SQLFieldRename("aragamis")]
	public string[] aragami_;

	/// <summary>
	/// ドロップ乙ロズキット当落(パーセント)
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int doubleDropPer_;
}
