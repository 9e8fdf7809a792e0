using System;


/// <summary>
/// Several rows may share a type and differ by id and usage option.
/// </summary>
[Serializable]
public class SpiritBallCostMasterData
{
	/// <summary>
	// SepaKey
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int id_;

	/// <summary>
	// SepaKey
	/// </summary>
	[MasterDataField]
	[SQLField]
	public MenuProperty.NeedSpiritBall type_;

	/// <summary>
	/// 使用用途(詳細)
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int usageOption_;

	/// <summary>
	// SepaValue
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int value_;
}
