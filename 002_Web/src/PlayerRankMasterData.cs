/*
 * A rank row that links a rank number to a quest ID and an enemy group ID.
 */
using System;


[Serializable]
public class PlayerRankMasterData
{
	/// <summary>ランクの数値</summary>
	[MasterDataField]
	[SQLField]
	public int rank_;

	/// <summary>クエストのID</summary>
	[MasterDataField]
	[SQLField]
	public int questId_;

	/// <summary>敵グループのID</summary>
	[MasterDataField]
	[SQLField]
	public int enemyGroupId_;
}
