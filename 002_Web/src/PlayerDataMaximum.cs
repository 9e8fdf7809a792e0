/*
 * Exposes player limits from the first row of a master data bundle, loaded lazily: every getter
 * calls Setup, which retries Load until the bundle is non-null. Until then each getter returns a
 * fallback, 0 for most limits, 70 for statusCalculateLvLimit and 10 for playerNameLengthLimit.
 * PlayerData reads these to clamp zenny display and the equipment limit.
 */
using UnityEngine;

class PlayerDataMaximum : Singleton<PlayerDataMaximum>
{
	PlayerDataMaximumMasterDataBundle maximumData_;

	/// <summary>
	/// Set only when the bundle loads non-null; a null result leaves it false, so the next getter
	/// tries again.
	/// </summary>
	bool isLoadComplete_;

	public bool IsLoadComplete { get { return isLoadComplete_; } }

	/// <summary>
	/// Does nothing once loaded, so the bundle is read at most once after success.
	/// </summary>
	public void Load()
	{
		if (!isLoadComplete_)
		{
			maximumData_ = PlayerDataMaximumMasterDataBundle.Load();
			if (maximumData_ != null)
			{
				isLoadComplete_ = true;
			}
		}
	}

	public void Setup()
	{
		if (!isLoadComplete_)
		{
			Load();
		}
	}

	public int zennyMaximum
	{
		get
		{
			Setup();
			// Only values_[0] is read; further rows in the bundle are ignored. The 0 fallback
			// makes PlayerData.DisplayZenny clamp every balance to 0 until loading succeeds.
			return isLoadComplete_ ? maximumData_.values_[0].zennyMaximum_ : 0;
		}
	}

	public int equipmentInitMaximum
	{
		get
		{
			Setup();
			// Lower bound for PlayerData.EquipmentLimit; equipmentAddMaximum below is the upper
			// bound.
			return isLoadComplete_ ? maximumData_.values_[0].equipmentInitMaximum_ : 0;
		}
	}

	public int equipmentAddMaximum
	{
		get
		{
			Setup();
			return isLoadComplete_ ? maximumData_.values_[0].equipmentAddMaximum_ : 0;
		}
	}

	public int yaoyorozuMaximum
	{
		get
		{
			Setup();
			return isLoadComplete_ ? maximumData_.values_[0].yaoyorozuMaximum_ : 0;
		}
	}

	public int stackItemMaximum
	{
		get
		{
			Setup();
			return isLoadComplete_ ? maximumData_.values_[0].stackItemMaximum_ : 0;
		}
	}

	public int loginMaximum
	{
		get
		{
			Setup();
			return isLoadComplete_ ? maximumData_.values_[0].loginMaximum_ : 0;
		}
	}

	public int totalMoveMaximum
	{
		get
		{
			Setup();
			return isLoadComplete_ ? maximumData_.values_[0].totalMoveMaximum_ : 0;
		}
	}
	
	public int totalCalorieMaximum
	{
		get
		{
			Setup();
			return isLoadComplete_ ? maximumData_.values_[0].totalCalorieMaximum_ : 0;
		}
	}

	public int questStartMaximum
	{
		get
		{
			Setup();
			return isLoadComplete_ ? maximumData_.values_[0].questStartMaximum_ : 0;
		}
	}

	public int questClearMaximum
	{
		get
		{
			Setup();
			return isLoadComplete_ ? maximumData_.values_[0].questClearMaximum_ : 0;
		}
	}

	public int treasureMaximum
	{
		get
		{
			Setup();
			return isLoadComplete_ ? maximumData_.values_[0].treasureMaximum_ : 0;
		}
	}

	public int collectMaximum
	{
		get
		{
			Setup();
			return isLoadComplete_ ? maximumData_.values_[0].collectMaximum_ : 0;
		}
	}

	public int fishingMaximum
	{
		get
		{
			Setup();
			return isLoadComplete_ ? maximumData_.values_[0].fishingMaximum_ : 0;
		}
	}

	public int insectcollectMaximum
	{
		get
		{
			Setup();
			return isLoadComplete_ ? maximumData_.values_[0].insectcollectMaximum_ : 0;
		}
	}

	public int battleMaximum
	{
		get
		{
			Setup();
			return isLoadComplete_ ? maximumData_.values_[0].battleMaximum_ : 0;
		}
	}

	public int multiquestStartMaximum
	{
		get
		{
			Setup();
			return isLoadComplete_ ? maximumData_.values_[0].multiquestStartMaximum_ : 0;
		}
	}

	public int multiquestClearMaximum
	{
		get
		{
			Setup();
			return isLoadComplete_ ? maximumData_.values_[0].multiquestClearMaximum_ : 0;
		}
	}

	public int followPlayerMaximum
	{
		get
		{
			Setup();
			return isLoadComplete_ ? maximumData_.values_[0].followPlayerMaximum_ : 0;
		}
	}

	public int followerMaximum
	{
		get
		{
			Setup();
			return isLoadComplete_ ? maximumData_.values_[0].followerMaximum_ : 0;
		}
	}

	public int messageboxMaximum
	{
		get
		{
			Setup();
			return isLoadComplete_ ? maximumData_.values_[0].messageboxMaximum_ : 0;
		}
	}
	
	public int equipReinforceMaximum
	{
		get
		{
			Setup();
			return isLoadComplete_ ? maximumData_.values_[0].equipReinforceMaximum_ : 0;
		}
	}

	public int equipUnderReinforceMaximum
	{
		get
		{
			Setup();
			return isLoadComplete_ ? maximumData_.values_[0].equipUnderReinforceMaximum_ : 0;
		}
	}

	public int statusCalculateLvLimit
	{
		get
		{
			Setup();
			return isLoadComplete_ ? maximumData_.values_[0].statusCalculateLvLimit_ : 70;
		}
	}

	public int playerNameLengthLimit
	{
		get
		{
			Setup();
			return isLoadComplete_ ? maximumData_.values_[0].playerNameLengthLimit_ : 10;
		}
	}


}
