/*
 * Describes a war ticket: name, rarity, the yaorozu id whose character icon it shows, and text,
 * with Load and LoadAll delegating to WarTicketMasterDataBundle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class WarTicketMasterData
{
	//==============================================================
	// MasterData
	//--------------------------------------------------------------
	[MasterDataField, SQLField]
	public int id_;
	[MasterDataField]
	public string name_;
	[MasterDataField, SQLField]
	public RarityValue.Type rarity_;
	[MasterDataField]
	public int iconYaorozuId_;
	[MasterDataField]
	public string description_;

	//==============================================================
	// Methods
	//==============================================================

	public static WarTicketMasterData Load(int id)
	{
		// Null for ids the bundle's IsValidId check rejects.
		return WarTicketMasterDataBundle.Load(id);
	}

	public static List<WarTicketMasterData> LoadAll()
	{
		return WarTicketMasterDataBundle.LoadAll();
	}
}
