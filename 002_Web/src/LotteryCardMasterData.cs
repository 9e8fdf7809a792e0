/*
 * Describes a lottery card item (name, rarity, icon and text), with static Load and LoadAll
 * delegating to LotteryCardMasterDataBundle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LotteryCardMasterData
{
	//==============================================================
	// MasterData
	//--------------------------------------------------------------
	[MasterDataField, SQLField]
	public int id_; // 31経ボックスガチャ専用くじ引きアイテム
	[MasterDataField]
	public string name_;
	[MasterDataField, SQLField]
	public RarityValue.Type rarity_;
	[MasterDataField]
	public string iconName_;
	[MasterDataField]
	public string description_;



	//==============================================================
	// Methods
	//==============================================================

	public static LotteryCardMasterData Load(int id)
	{
		// Null for an id IsValidId rejects, checked in the bundle before any load.
		return LotteryCardMasterDataBundle.Load(id);
	}

	public static List<LotteryCardMasterData> LoadAll()
	{
		// Empty list, not null, when the bundle asset is missing.
		return LotteryCardMasterDataBundle.LoadAll();
	}
}
