/*
 * Serializable map action records: a master type-and-id pair, plus treasure box and gathering
 * state, each keeping a last focus index.
 */
using System;

[Serializable]
public class MapActionData
{
	[MasterDataField]
	[SQLField]
	public	MapActionType	type_;

	[MasterDataField]
	[SQLField]
	public	int				actionId_;
}

[Serializable]
public class MapActionTreasureBoxData
{
	public	MapActionTreasureBoxType	type_;
	public	int							lastFocusIndex_;
}

[Serializable]
public class MapActionGatheringData
{
	public	MapActionGatheringType		type_;
	public	int							lastFocusIndex_;
}
