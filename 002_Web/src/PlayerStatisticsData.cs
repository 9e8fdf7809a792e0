/*
 * Gathers the figures for a player statistics view. Friend counts and play and quest records come
 * from a player-detail response, spirit ball counts are read live from LoadUserData.Player, and
 * burned calories are derived from the total move distance. The constructor fills empty records,
 * so the getters work before any Setup.
 */
using Web;

public class PlayerStatisticsData
{
	public PlayerStatisticsData()
	{
		friendInfo_ = new ResponseSavedataGetPlayerDetail.FriendInfo();
		playRecord_ = new ResponseSavedataGetPlayerDetail.PlayerRecord();
		questRecord_ = new ResponseSavedataGetPlayerDetail.QuestRecord();
		burnedCalories_ = 0;
	}

	ResponseSavedataGetPlayerDetail.FriendInfo friendInfo_;
	ResponseSavedataGetPlayerDetail.PlayerRecord playRecord_;
	ResponseSavedataGetPlayerDetail.QuestRecord questRecord_;

	int burnedCalories_;

	public int FreeSpiritBallCount { get { return LoadUserData.Player.FreeSpiritBall; } }
	public int ValueSpiritBallCount { get { return LoadUserData.Player.ValueSpiritBall; } }

	public int FollowCount { get { return friendInfo_.following_count; } }
	public int FollowerCount { get { return friendInfo_.follower_count; } }
	public int MutualFollowCount { get { return friendInfo_.friend_bilateral_count; } }


	public int LoginDays { get { return playRecord_.login_count; } }
	public double TotalMoveDistance { get { return playRecord_.total_move_distance; } }

	public int TotalBurnedCalories { get { return burnedCalories_; } }

	public int QuestEnterNum { get { return questRecord_.quest_enter; } }
	public int GatheringTreasureNum { get { return questRecord_.quest_treasure_box; } }
	public int GatheringMineNum { get { return questRecord_.quest_gather_mining; } }
	public int GatheringFishNum { get { return questRecord_.quest_gather_fishing; } }
	public int GatheringInsectNum { get { return questRecord_.quest_gather_insectcatch; } }
	public int QuestBattleNum { get { return questRecord_.quest_battle; } }
	public int MultiQuestEnterNum { get { return questRecord_.multi_quest_enter; } }

	public void SetDefault()
	{
		friendInfo_.following_count = 0;
		friendInfo_.follower_count = 0;
		friendInfo_.friend_bilateral_count = 0;

		playRecord_.login_count = 0;
		playRecord_.total_move_distance = 0;

		burnedCalories_ = 0;

		questRecord_.quest_enter = 0;
		questRecord_.quest_treasure_box = 0;
		questRecord_.quest_gather_mining = 0;
		questRecord_.quest_gather_fishing = 0;
		questRecord_.quest_gather_insectcatch = 0;
		questRecord_.quest_battle = 0;
		questRecord_.multi_quest_enter = 0;
	}

	/// <summary>
	/// Replaces all three records with those of the response, then recomputes calories, which
	/// depend on the new distance.
	/// </summary>
	public void Setup(ResponseSavedataGetPlayerDetail response)
	{
		if (response == null) { return; }

		friendInfo_ = response.friend_info;
		playRecord_ = response.player_record;
		questRecord_ = response.quest_record;
		CalcBurnedCalories();
	}

	/// <summary>
	/// Swaps only the friend info; the records and the calorie figure stay.
	/// </summary>
	public void Setup(ResponseSavedataGetPlayerDetail.FriendInfo response)
	{
		friendInfo_ = response;
	}

	public void CalcBurnedCalories()
	{
		burnedCalories_ = (int)CalcBurnedCaloriesByDistance(TotalMoveDistance);
	}

	/// <summary>
	/// Changes follower_count, the value behind FollowerCount, not FollowCount.
	/// </summary>
	public void SetFollowCount(int count)
	{
		friendInfo_.follower_count = count;
	}

	/// <summary>
	/// Distance divided by 45 is truncated to whole minutes: 100 gives 2.22, so 2 minutes; any
	/// distance below 45 gives 0 calories.
	/// </summary>
	public static double CalcBurnedCaloriesByDistance(double moveDistance)
	{
		var ceofMeasurementTime = moveDistance / 45d;
		return CalcBurnedCaloriesByMinute((int)ceofMeasurementTime);
	}

	/// <summary>
	/// Multiplies 2.7, the stored weight, hours and 1.05. With weight 60 and 20 minutes: 2.7 × 60 ×
	/// 0.333… × 1.05 = 56.7, which CalcBurnedCalories truncates to 56.
	/// </summary>
	public static double CalcBurnedCaloriesByMinute(int minute)
	{
		var ceofMet = 2.7;
		var weight = Singleton<MenuLocalDataUtility>.Instance.GetWeight();
		var ceofHour = (double)minute / 60d;
		var ceofSrv = 1.05;

		return ceofMet * weight * ceofHour * ceofSrv;
	}


}
