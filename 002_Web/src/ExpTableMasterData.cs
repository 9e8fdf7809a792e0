using System;

/// <summary>
/// Exp Tableのマスターデータ.
/// </summary>
[Serializable]
public class ExpTableMasterData
{
	/// <summary>
	/// 到達レベル.
	/// </summary>
	[MasterDataField(ID = true)]
	[SQLField]
	public int level_;

	/// <summary>
	/// 必要経験値.
	/// </summary>
	[MasterDataField]
	public int need_;

	/// <summary>
	/// 合計値.
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int sum_;
}
