using System;
using TMPro;


/// <summary>
/// 禁止ワードマスターデータ
/// </summary>
[Serializable]
public class ProhibitedWordMasterData
{
	/// <summary>
	/// 禁止ワードのSQLフィールド.
	/// </summary>
	[MasterDataField(ID = true)]
	[SQLField]
	public int id_;

	/// <summary>
	/// 文言
	/// </summary>
	[MasterDataField]
	[SQLField]
	public string value_;
}
