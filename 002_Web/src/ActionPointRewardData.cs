/*
 * Serializable reward entry: reward type and master id, mapped to renamed SQL columns.
 */
using System;

[Serializable]
public class ActionPointRewardData
{
	[MasterDataField]
	[SQLField]
	[SQLFieldRename( "reward_type" )]
	public RewardPresentType	type_;

	[MasterDataField]
	[SQLField]
	[SQLFieldRename( "reward_master_id" )]
	public string				rewardId_;
}
