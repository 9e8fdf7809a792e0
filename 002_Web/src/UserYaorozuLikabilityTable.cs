/*
 * Stores likability per character master id and pushes each change onto the matching owned
 * character, if any; ids never set read as 0.
 */
using System.Collections.Generic;
using Web;

public class UserYaorozuLikabilityTable
{
	public UserYaorozuLikabilityTable(UserPossessionData possession)
	{
		Possesions = possession;
		YaorozuLikabilityList = new Dictionary<int, int>();
	}

	UserPossessionData Possesions { get; set; }

	Dictionary<int, int> YaorozuLikabilityList { get; set; }

	/// <summary>
	/// Adds to the stored value: 5 plus 3 stores 8, and an unset id plus 3 stores 3.
	/// </summary>
	public bool AddLikability(int yaorozuMasterId, int value)
	{
		return SetLikability(yaorozuMasterId, YaorozuLikabilityList.GetValueOrDefault(yaorozuMasterId) + value);
	}

	public int GetLikability(int yaorozuMasterId)
	{
		return YaorozuLikabilityList.GetValueOrDefault(yaorozuMasterId);
	}

	bool SetLikability(int yaorozuMasterId, int value)
	{
		YaorozuLikabilityList[yaorozuMasterId] = value;

		var yaorozuData = Possesions.YaorozuList.GetItemOrDefault(yaorozuMasterId);
		if (yaorozuData != null)
		{
			yaorozuData.Data.SetLikability(value);
		}
		
		return true;
	}

	/// <summary>
	/// Clears first, so ids absent from the download read as 0 afterwards.
	/// </summary>
	public void InitLikability(ResponseSaveDataDownload.YaorozuLikability[] likabilities)
	{
		YaorozuLikabilityList.Clear();

		foreach (var likability in likabilities.SelfOrEmpty())
		{
			SetLikability(likability.yaorozu_master_id, likability.value);
		}
	}

}
