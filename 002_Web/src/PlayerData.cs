/*
 * Carries the player's profile and currencies, filled from a full save download by Read, refreshed
 * from a player-detail response by Setup, or given fixed values by SetDefault. Spirit balls are
 * kept as two counts, Free and Value, whose setters floor at zero, and the equipment limit is
 * clamped to bounds read from PlayerDataMaximum.
 */
using System;

using UnityEngine;

[Serializable]
public class PlayerData
{
	public PlayerData()
	{ }

	public UInt64 PlayerId { get; set; }
	public String Name { get; set; }
	public int Rank { get; set; }

	public int Zenny { get; set; }
	/// <summary>
	/// Display only; Zenny itself is unclamped. With a maximum of 1000, a Zenny of 1500 shows 1000
	/// and -5 shows 0.
	/// </summary>
	public int DisplayZenny { get { return Mathf.Clamp(Zenny, 0, Singleton<PlayerDataMaximum>.Instance.zennyMaximum); } }

	public int AllSpiritBall { get { return freeSpiritBall_ + valueSpiritBall_; } }

	int freeSpiritBall_;
	/// <summary>
	/// The floor applies to every write, so AddFreeSpiritBall(-50) on a count of 30 leaves 0, not
	/// -20.
	/// </summary>
	public int FreeSpiritBall { get { return freeSpiritBall_; } private set { freeSpiritBall_ = Mathf.Max(0, value); } }

	int valueSpiritBall_;
	public int ValueSpiritBall { get { return valueSpiritBall_; } private set { valueSpiritBall_ = Mathf.Max(0, value); } }

	public int GetSpiritball(bool onlyValueSpiritBall = false)
	{
		return onlyValueSpiritBall ? ValueSpiritBall : AllSpiritBall;
	}

	int equipmentLimit_;

	public int EquipmentLimit
	{
		get { return equipmentLimit_; }
		// If the maximum data has not loaded, both bounds read 0, so any value stores 0.
		set { equipmentLimit_ = Mathf.Clamp(value, Singleton<PlayerDataMaximum>.Instance.equipmentInitMaximum, Singleton<PlayerDataMaximum>.Instance.equipmentAddMaximum); }
	}

	public int HelpYaorozuId { get; set; }

	public DateTime LatestLoginTime { get; set; }

	public void SetDefault()
	{
		PlayerId = 0;
		Name = "user";
		Rank = 1;
		Zenny = 12000;
		FreeSpiritBall = ValueSpiritBall = 100000;
		EquipmentLimit = 150;

		HelpYaorozuId = 10001;

		LatestLoginTime = DateTime.UtcNow;
	}

	public void Read(Web.ResponseSaveDataDownload data)
	{
		if (data == null) { return; }

		var info = data.player_info;

		PlayerId = info.unique_id;
		Name = info.nickname;
		Rank = info.rank;
		Zenny = info.zenny;
		FreeSpiritBall = info.free_spirit_ball;
		ValueSpiritBall = info.value_spirit_ball;
		EquipmentLimit = info.equipment_limit;
		HelpYaorozuId = info.help_yaorozu_id;
		// An empty login time falls back to the current local time instead of being parsed.
		LatestLoginTime = string.IsNullOrEmpty(info.latest_login_time) ? DateTime.Now : DateTime.Parse(info.latest_login_time);
	}

	/// <summary>
	/// Updates only rank, currencies and equipment limit; id, name, help character and login time
	/// stay as they were.
	/// </summary>
	public void Setup(Web.ResponseSavedataGetPlayerDetail response)
	{
		if (response == null) { return; }

		Rank = response.player_info.rank;
		Zenny = response.player_info.zenny;
		FreeSpiritBall = response.player_info.free_spirit_ball;
		ValueSpiritBall = response.player_info.value_spirit_ball;
		EquipmentLimit = response.player_info.equipment_limit;
	}

	public void ClearSpiritBall()
	{
		FreeSpiritBall = ValueSpiritBall = 0;
	}

	public void AddFreeSpiritBall(int value)
	{
		FreeSpiritBall += value;
	}

	public void AddValueSpiritBall(int value)
	{
		ValueSpiritBall += value;
	}
}
