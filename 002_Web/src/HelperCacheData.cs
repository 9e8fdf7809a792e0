/*
 * Snapshot of a helper player and their yaorozu, kept as plain serializable fields. The data
 * constructor flattens a HelperData and a YaorozuData into ids and numbers. The two To methods
 * rebuild those objects from the stored values, so the cache can be saved and later turned back
 * into live data. Equipment is stored only as two master ids, where 0 stands for an empty slot.
 */
using System;
using Object = UnityEngine.Object;
using UnityEngine;

[Serializable]
public class HelperCacheData
{

	#region variables
	[SerializeField]
	ulong playerId_;

	[SerializeField]
	string playerNickName_;

	[SerializeField]
	int playerRank_;

	[SerializeField]
	bool IsplayerFollowing_;

	[SerializeField]
	bool IsplayerFollowed_;

	[SerializeField]
	int yaorozuEquipment1MasterId_;

	[SerializeField]
	int yaorozuEquipment2MasterId_;

	[SerializeField]
	int yaorozuLevel_;

	[SerializeField]
	int yaorozuEnhanceRank_;

	[SerializeField]
	int yaorozuStock_;

	[SerializeField]
	int yaorozuMasterId_;
	#endregion	variables

	#region accessor

	public ulong PlayerId { get { return playerId_; } set { playerId_ = value; } }

	public string PlayerNickName { get { return playerNickName_; } set { playerNickName_ = value; } }

	public int PlayerRank { get { return playerRank_; } set { playerRank_ = value; } }

	public bool IsPlayerFollowing { get { return IsplayerFollowing_; } set { IsplayerFollowing_ = value; } }
	
	public bool IsPlayerFollowed { get { return IsplayerFollowed_; } set { IsplayerFollowed_ = value; } }

	public int YaorozuEquipment1MasterId { get { return yaorozuEquipment1MasterId_; } set { yaorozuEquipment1MasterId_ = value; } }

	public int YaorozuEquipment2MasterId { get { return yaorozuEquipment2MasterId_; } set { yaorozuEquipment2MasterId_ = value; } }

	public int YaorozuLevel { get { return yaorozuLevel_; } set { yaorozuLevel_ = value; } }

	int YaorozuEnhanceRank { get { return yaorozuEnhanceRank_; } set { yaorozuEnhanceRank_ = value; } }

	int YaorozuStock { get { return yaorozuStock_; } set { yaorozuStock_ = value; } }

	public int YaorozuMasterId { get { return yaorozuMasterId_; } set { yaorozuMasterId_ = value; } }

	#endregion	accessor

	#region constructor
	public HelperCacheData()
	{ }

	/// <summary>
	/// Copies the player fields and the yaorozu stats. Equipment slots 0 and 1 are read separately,
	/// so helperYaorozu.EquipmentStatus needs at least two entries. A null slot leaves its id at
	/// the default 0, which ToYaorozuData later reads as no equipment.
	/// </summary>
	public HelperCacheData(HelperData helper, YaorozuData helperYaorozu){
		PlayerId                        = helper.UniqueId;
		PlayerNickName                  = helper.NickName;
		PlayerRank                      = helper.Rank;
		IsPlayerFollowing               = helper.IsFollowing;
		IsPlayerFollowed                = helper.IsFollowed;
		if(helperYaorozu.EquipmentStatus[0] != null)
		{
			YaorozuEquipment1MasterId = helperYaorozu.EquipmentStatus[0].MasterId;
		}
		if(helperYaorozu.EquipmentStatus[1] != null)
		{
			YaorozuEquipment2MasterId = helperYaorozu.EquipmentStatus[1].MasterId;
		}
		YaorozuMasterId                 = helperYaorozu.MasterId;
		YaorozuLevel                    = helperYaorozu.Level;
		YaorozuEnhanceRank              = helperYaorozu.EnhancedRank;
		YaorozuStock                    = helperYaorozu.StockedValue;
	}
	#endregion	constructor

	#region methods
	/// <summary>
	/// Builds a HelperData straight from the cached fields, including the private rank and stock
	/// values, without loading any master data.
	/// </summary>
	public HelperData ToHelperData(){

		return new HelperData() {
			UniqueId					= PlayerId,
			NickName					= PlayerNickName,
			Rank						= PlayerRank,
			IsFollowing					= IsPlayerFollowing,
			IsFollowed					= IsPlayerFollowed,
			YaorozuMasterId				= YaorozuMasterId,
			YaorozuLevel				= YaorozuLevel,
			YaorozuStock				= YaorozuStock,
			YaorozuEnhanceRank			= YaorozuEnhanceRank,
			YaorozuEquipment1MasterId	= YaorozuEquipment1MasterId,
			YaorozuEquipment2MasterId	= YaorozuEquipment2MasterId
		};
	}
	/// <summary>
	/// Rebuilds a yaorozu from master data. An array of EquipmentData.MaxEquipmentCount slots is
	/// made, and only ids above 0 are filled, each with its slot index passed alongside. For
	/// example, ids 0 and 25 leave slot 0 null and put equipment 25 in slot 1. Level, rank and
	/// stock are then applied to the new object.
	/// </summary>
	public YaorozuData ToYaorozuData()
	{
		var yaorozuEquipment = new EquipmentData[EquipmentData.MaxEquipmentCount]; 

		if(YaorozuEquipment1MasterId > 0)
		{
			yaorozuEquipment[0] = new EquipmentData(YaorozuEquipment1MasterId, 0);
		}
		if(YaorozuEquipment2MasterId > 0)
		{
			yaorozuEquipment[1] = new EquipmentData(YaorozuEquipment2MasterId, 1);
		}

		var yaorozu = new YaorozuData(YaorozuMasterData.Load(YaorozuMasterId),yaorozuEquipment);
		yaorozu.SetLevel(YaorozuLevel, true);
		yaorozu.SetRank(YaorozuEnhanceRank);
		yaorozu.SetStockedValue(YaorozuStock);

		return yaorozu;
	}

	#endregion	methods
}
